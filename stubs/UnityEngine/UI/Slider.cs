// Stand-in for Unity's UnityEngine.UI.Slider: value, firing onValueChanged when it changes.
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
	public class Slider : Selectable
	{
		[Serializable]
		public class SliderEvent : UnityEvent<float> { }

		[SerializeField] private SliderEvent m_OnValueChanged = new SliderEvent();
		[SerializeField] private float m_Value;

		public SliderEvent onValueChanged { get => m_OnValueChanged; set => m_OnValueChanged = value; }

		public float value
		{
			get => m_Value;
			set
			{
				if (m_Value == value) return;
				m_Value = value;
				onValueChanged.Invoke(value);
			}
		}
	}
}
