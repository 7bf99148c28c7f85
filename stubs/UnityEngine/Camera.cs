// Stand-in for Unity's UnityEngine.Camera: a perspective camera (vertical field of view 60 degrees, aspect from Screen) projecting through its transform; renders nothing.
using System;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		const float NearClipPlane = 0.3f;
		static readonly float TanHalfFov = MathF.Tan(60f / 2f * Mathf.Deg2Rad);
		static float Aspect => (float)Screen.width / Screen.height;

		/// <summary>The first enabled camera on an active GameObject tagged "MainCamera".</summary>
		public static Camera main => Array.Find(FindObjectsOfType<Camera>(), c => c.enabled && c.gameObject.tag == "MainCamera");

		/// <summary>x, y in 0..1 from the bottom left of the view; z is the depth in world units along the camera's forward.</summary>
		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			Vector3 p = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			float h = 2f * p.z * TanHalfFov;
			return new Vector3(0.5f + p.x / (h * Aspect), 0.5f + p.y / h, p.z);
		}

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 v = WorldToViewportPoint(position);
			return new Vector3(v.x * Screen.width, v.y * Screen.height, v.z);
		}

		/// <summary>The ray from the near plane through a viewport point (z ignored).</summary>
		public Ray ViewportPointToRay(Vector3 position)
		{
			float t = 2f * TanHalfFov;
			Vector3 d = transform.rotation * new Vector3((position.x - 0.5f) * t * Aspect, (position.y - 0.5f) * t, 1f);
			return new Ray(transform.position + d * NearClipPlane, d);
		}

		public Ray ScreenPointToRay(Vector3 position) => ViewportPointToRay(new Vector3(position.x / Screen.width, position.y / Screen.height, 0f));
	}
}
