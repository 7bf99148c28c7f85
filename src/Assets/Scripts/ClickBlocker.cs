/*
 * Reports every raycast location as valid, so its graphic catches all UI clicks over its area.
 */
using UnityEngine;


namespace aldetor
{
	public class ClickBlocker : MonoBehaviour, ICanvasRaycastFilter
	{

		public bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera)
		{
			return true;
		}
	}

}
