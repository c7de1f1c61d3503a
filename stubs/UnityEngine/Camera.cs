// Stand-in for the Unity engine: Camera, an orthographic camera centred on its transform over a Screen.width x Screen.height screen.
namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public float orthographicSize = 5f;

		// The first enabled camera tagged "MainCamera" (or else the first enabled camera) on an active object.
		public static Camera main
		{
			get
			{
				Camera first = null;
				foreach (GameObject go in Engine.Objects())
				{
					if (!go.activeInHierarchy) continue;
					Camera cam = go.GetComponent<Camera>();
					if (cam == null || !cam.enabled) continue;
					if (go.CompareTag("MainCamera")) return cam;
					if (first == null) first = cam;
				}
				return first;
			}
		}

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 c = transform.position;
			float half = Screen.height / 2f;
			return new Vector3(Screen.width / 2f + (position.x - c.x) / orthographicSize * half,
				half + (position.y - c.y) / orthographicSize * half, position.z - c.z);
		}

		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			Vector3 c = transform.position;
			float half = Screen.height / 2f;
			return new Vector3(c.x + (position.x - Screen.width / 2f) / half * orthographicSize,
				c.y + (position.y - half) / half * orthographicSize, c.z + position.z);
		}
	}
}
