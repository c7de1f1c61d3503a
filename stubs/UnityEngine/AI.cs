// Stand-in for the Unity engine: the UnityEngine.AI namespace, which HeroData.cs imports (nothing of it is called).
namespace UnityEngine.AI
{
	public class NavMeshAgent : Behaviour
	{
	}
}
