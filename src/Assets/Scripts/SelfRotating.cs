using UnityEngine;

namespace aldetor
{
	/// <summary>
	/// Turns its object slowly around the vertical axis (hangar ship). Rotate turns it by hand; StopAutoMove pauses the auto turn.
	/// </summary>
	public class SelfRotating : MonoBehaviour
	{
		private const float DegreesPerSecond = 15f;

		public bool StopAutoMove;

		void Update()
		{
			if (!StopAutoMove)
			{
				Rotate(DegreesPerSecond * Time.deltaTime);
			}
		}

		/// <summary>
		/// Left-multiplying turns the object about the world vertical axis by _value degrees,
		/// whatever its current tilt.
		/// </summary>
		public void Rotate(float _value)
		{
			transform.rotation = Quaternion.Euler(0, _value, 0) * transform.rotation;
		}
	}
}
