// Stand-in for Unity's UnityEngine.UI.Slider: value, firing onValueChanged when it changes.
using UnityEngine.Events;

namespace UnityEngine.UI
{
	public class Slider : Selectable
	{
		public UnityEvent<float> onValueChanged { get; } = new UnityEvent<float>();

		[field: SerializeField] public float value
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
