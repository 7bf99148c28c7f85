// Stand-in for Unity's UnityEngine.UI.Toggle: isOn, firing onValueChanged when it changes.
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
	public class Toggle : Selectable
	{
		[Serializable]
		public class ToggleEvent : UnityEvent<bool> { }

		[SerializeField] private ToggleEvent m_OnValueChanged = new ToggleEvent();
		[SerializeField] private bool m_IsOn;

		public ToggleEvent onValueChanged { get => m_OnValueChanged; set => m_OnValueChanged = value; }

		public bool isOn
		{
			get => m_IsOn;
			set
			{
				if (m_IsOn == value) return;
				m_IsOn = value;
				onValueChanged.Invoke(value);
			}
		}
	}
}
