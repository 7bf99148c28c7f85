using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using aldetor.balancing;

namespace aldetor
{
	/// <summary>
	/// Shared helpers: unix time and timer texts, walks over GameObject hierarchies (weapons, balancing,
	/// components) and screen tests for objects on the level plane (y = 0).
	/// </summary>
	public static class GameUtil
	{
		// how far (in viewport units) an object may leave the screen before it counts as gone
		private const float OutOfScreenMargin = 0.1f;

		// how far (in viewport units) the camera can shift sideways while following the ship
		private static float cameraShiftFactor;

		public static int UnixTime()
		{
			return (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds();
		}

		/// <summary>Remaining time of a timer: "mm:ss", or "h:mm:ss" from one hour on.</summary>
		public static string SecondsToText(float _seconds)
		{
			int total = Mathf.Max(0, Mathf.CeilToInt(_seconds));
			int hours = total / 3600;
			int minutes = total / 60 % 60;
			int seconds = total % 60;
			if (hours > 0)
			{
				return string.Format("{0}:{1:00}:{2:00}", hours, minutes, seconds);
			}
			return string.Format("{0:00}:{1:00}", minutes, seconds);
		}

		/// <summary>Local date and time of a unix timestamp, e.g. "2017-03-24 18:05".</summary>
		public static string UnixtimeToText(int _unixTime)
		{
			return DateTimeOffset.FromUnixTimeSeconds(_unixTime).LocalDateTime.ToString("yyyy-MM-dd HH:mm", CultureInfo.InvariantCulture);
		}

		/// <summary>First component of type T on the object or, going up, on one of its parents.</summary>
		public static T GetNextParentComponent<T>(this GameObject _obj)
		{
			for (Transform t = _obj.transform; t != null; t = t.parent)
			{
				T comp = t.gameObject.GetComponent<T>();
				if (comp != null)
				{
					return comp;
				}
			}
			return default(T);
		}

		/// <summary>Calls _action for every T on the object and, if asked, on all its (also inactive) children.</summary>
		public static void OnAllComponents<T>(this GameObject _obj, bool _includeChildren, Action<T> _action)
		{
			T[] comps = _obj.GetComponents<T>();
			for (int i = 0; i < comps.Length; i++)
			{
				_action(comps[i]);
			}
			if (_includeChildren)
			{
				Transform t = _obj.transform;
				for (int i = 0; i < t.childCount; i++)
				{
					OnAllComponents(t.GetChild(i).gameObject, true, _action);
				}
			}
		}

		public static void ChangeBehavoiurState<T>(GameObject _obj, bool _state) where T : Behaviour
		{
			OnAllComponents<T>(_obj, true, (_comp) => _comp.enabled = _state);
		}

		public static void ChangeRendererState<T>(GameObject _obj, bool _state) where T : Renderer
		{
			OnAllComponents<T>(_obj, true, (_comp) => _comp.enabled = _state);
		}

		/// <summary>Returns an action that calls _callback once it has itself been called _count times.</summary>
		public static Action GenerateCollectorFunction(int _count, Action _callback)
		{
			int calls = 0;
			return () =>
			{
				calls++;
				if (calls == _count)
				{
					_callback();
				}
			};
		}

		/// <summary>All children (at any depth) whose name starts with _name, e.g. "Attach", "Attach (1)".</summary>
		public static List<Transform> GetHelperObjects(GameObject _obj, string _name)
		{
			List<Transform> result = new List<Transform>();
			collectHelperObjects(_obj.transform, _name, result);
			return result;
		}

		private static void collectHelperObjects(Transform _parent, string _name, List<Transform> _result)
		{
			for (int i = 0; i < _parent.childCount; i++)
			{
				Transform child = _parent.GetChild(i);
				if (child.name.StartsWith(_name, StringComparison.Ordinal))
				{
					_result.Add(child);
				}
				collectHelperObjects(child, _name, _result);
			}
		}

		/// <summary>Same aspect ratio, scaled down so the longer side is the largest power of two not above it (1280x720 -> 1024x576).</summary>
		public static Vector2 GetSmallerPoTScreenResolution(Vector2 _resolution)
		{
			float longSide = Mathf.Max(_resolution.x, _resolution.y);
			float pot = 1;
			while (pot * 2 <= longSide)
			{
				pot *= 2;
			}
			float scale = pot / longSide;
			return new Vector2(Mathf.Round(_resolution.x * scale), Mathf.Round(_resolution.y * scale));
		}

		/// <summary>True while the position is on screen.</summary>
		public static bool IsInVisiblilityRectangle(Camera _camera, Vector3 _position)
		{
			Vector3 p = _camera.WorldToViewportPoint(_position);
			return p.z > 0 && p.x >= 0 && p.x <= 1 && p.y >= 0 && p.y <= 1;
		}

		/// <summary>True once the position has left the screen on any side, sideways beyond what the camera shift can bring back.</summary>
		public static bool IsOutOfScreenDestroyable(Camera _camera, Vector3 _position)
		{
			Vector3 p = _camera.WorldToViewportPoint(_position);
			float marginX = OutOfScreenMargin + cameraShiftFactor;
			return p.z <= 0 || p.x < -marginX || p.x > 1 + marginX || p.y < -OutOfScreenMargin || p.y > 1 + OutOfScreenMargin;
		}

		/// <summary>True once the position has left the screen below its bottom edge.</summary>
		public static bool IsOutOfBottomScreenDestroyable(Camera _camera, Vector3 _position)
		{
			Vector3 p = _camera.WorldToViewportPoint(_position);
			return p.z <= 0 || p.y < -OutOfScreenMargin;
		}

		/// <summary>The point of the level plane (y = 0) that the camera sees at the position.</summary>
		public static Vector3 ProjectToLevelPlane(Camera _camera, Vector3 _position)
		{
			Vector3 origin = _camera.transform.position;
			Ray ray = new Ray(origin, _position - origin);
			float distance;
			if (new Plane(Vector3.up, Vector3.zero).Raycast(ray, out distance))
			{
				return ray.GetPoint(distance);
			}
			return new Vector3(_position.x, 0, _position.z);
		}

		public static void SetCameraShiftFactor(float _factor)
		{
			cameraShiftFactor = _factor;
		}

		public static void SetWeaponStateRecursive(GameObject _obj, bool _active, bool _withoutAnimation = false)
		{
			OnAllComponents<IWeapon>(_obj, true, (_wpn) =>
			{
				if (_active)
				{
					_wpn.ActivateWeapon(_withoutAnimation);
				}
				else
				{
					_wpn.DeactivateWeapon(_withoutAnimation);
				}
			});
		}

		public static void ShootWeaponRecursive(GameObject _obj)
		{
			OnAllComponents<IWeapon>(_obj, true, (_wpn) => _wpn.Shoot());
			OnAllComponents<IOneShotWeapon>(_obj, true, (_wpn) => _wpn.Shoot());
		}

		public static void NotifyBalancingAware(GameObject _obj)
		{
			OnAllComponents<IBalancingAware>(_obj, true, (_aware) => _aware.UpdateBalancing());
		}
	}
}
