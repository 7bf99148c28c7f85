// Stand-in for Unity's UnityEngine.Camera: a perspective camera (vertical fieldOfView, aspect from Screen) projecting through its transform; renders nothing.
using System;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public float fieldOfView { get; set; } = 60f;
		public float nearClipPlane { get; set; } = 0.3f;
		public float aspect => (float)Screen.width / Screen.height;

		/// <summary>The first enabled camera on an active GameObject tagged "MainCamera".</summary>
		public static Camera main
		{
			get
			{
				foreach (Camera c in FindObjectsOfType<Camera>())
					if (c.isActiveAndEnabled && c.gameObject.tag == "MainCamera") return c;
				return null;
			}
		}

		float TanHalfFov => MathF.Tan(fieldOfView * Mathf.Deg2Rad / 2f);

		/// <summary>x, y in 0..1 from the bottom left of the view; z is the depth in world units along the camera's forward.</summary>
		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			Vector3 p = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			float h = 2f * p.z * TanHalfFov;
			return new Vector3(0.5f + p.x / (h * aspect), 0.5f + p.y / h, p.z);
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
			Vector3 d = transform.rotation * new Vector3((position.x - 0.5f) * t * aspect, (position.y - 0.5f) * t, 1f);
			return new Ray(transform.position + d * nearClipPlane, d);
		}

		public Ray ScreenPointToRay(Vector3 position) => ViewportPointToRay(new Vector3(position.x / Screen.width, position.y / Screen.height, 0f));
	}
}
