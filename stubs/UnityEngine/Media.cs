// Stand-in for the Unity engine: the art assets Sprite and Material (names only, nothing is drawn).
namespace UnityEngine
{
	public class Sprite : Object
	{
	}

	public class Material : Object
	{
	}
}
