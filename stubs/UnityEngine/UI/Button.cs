// Stand-in for Unity's UnityEngine.UI.Button: onClick (a UnityEvent); the host clicks by invoking it.
using UnityEngine.Events;

namespace UnityEngine.UI
{
	public class Button : Selectable
	{
		public UnityEvent onClick { get; } = new UnityEvent();
	}
}
