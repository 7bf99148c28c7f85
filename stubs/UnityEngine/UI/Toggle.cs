// Stand-in for Unity's UnityEngine.UI.Toggle: isOn, firing onValueChanged when it changes.
using UnityEngine.Events;

namespace UnityEngine.UI
{
	public class Toggle : Selectable
	{
		public UnityEvent<bool> onValueChanged { get; } = new UnityEvent<bool>();

		[field: SerializeField] public bool isOn
		{
			get;
			set
			{
				if (field == value) return;
				field = value;
				onValueChanged.Invoke(value);
			}
		}
	}
}
