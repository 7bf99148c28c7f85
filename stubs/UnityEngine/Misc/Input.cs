// Stand-in for Unity's UnityEngine.Input, Touch, TouchPhase and KeyCode: one finger fed by the host (SetTouch/ReleaseTouch), its phase advancing once a frame; a key pressed by the host (PressKey) is down for the next frame.
using System;

namespace UnityEngine
{
	public enum TouchPhase
	{
		Began = 0,
		Moved = 1,
		Stationary = 2,
		Ended = 3,
		Canceled = 4
	}

	public enum KeyCode
	{
		Escape = 27
	}

	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public TouchPhase phase { get; set; }
	}

	public static class Input
	{
		private static bool down;
		private static Vector2 target;
		private static Touch[] current = Array.Empty<Touch>();
		private static int frame = -1;

		/// <summary>Host-facing: puts the finger down at (or moves it to) a screen position; from the next frame it reads Began, then Moved or Stationary.</summary>
		public static void SetTouch(Vector2 position)
		{
			down = true;
			target = position;
		}

		/// <summary>Host-facing: lifts the finger; the next frame reads Ended, the one after no touch.</summary>
		public static void ReleaseTouch() => down = false;

		public static Touch[] touches => (Touch[])Current.Clone();
		public static int touchCount => Current.Length;

		private static KeyCode key;
		private static int keyFrame = -1;

		/// <summary>Host-facing: presses a key (the back key is Escape); GetKeyDown reads it in the next frame.</summary>
		public static void PressKey(KeyCode pressed)
		{
			key = pressed;
			keyFrame = Engine.frame + 1;
		}

		public static bool GetKeyDown(KeyCode pressed) => pressed == key && Engine.frame == keyFrame;

		/// <summary>Engine.Reset: a new run starts with no key pressed (frames count from 0 again).</summary>
		internal static void ResetKey() => keyFrame = -1;

		private static Touch[] Current
		{
			get
			{
				if (frame == Engine.frame) return current;
				if (frame > Engine.frame) current = Array.Empty<Touch>(); // Engine.Reset: a new run starts without a finger on the screen
				frame = Engine.frame;
				bool held = current.Length > 0 && current[0].phase != TouchPhase.Ended;
				if (down)
				{
					TouchPhase phase = !held ? TouchPhase.Began : current[0].position.x == target.x && current[0].position.y == target.y ? TouchPhase.Stationary : TouchPhase.Moved;
					current = new[] { new Touch { position = target, phase = phase } };
				}
				else current = held ? new[] { new Touch { position = current[0].position, phase = TouchPhase.Ended } } : Array.Empty<Touch>();
				return current;
			}
		}
	}
}
