using System;
using UnityEngine;

namespace aldetor
{
	/// <summary>
	/// A named waypoint of a level: position and rotation (euler angles).
	/// </summary>
	[Serializable]
	public class LevelHelper
	{
		public string Name;
		public Vector3 Position;
		public Vector3 Rotation;
	}
}
