// Stand-in for Unity's inspector/serialization attributes and ISerializationCallbackReceiver (Instantiate honours SerializeField and the callbacks).
using System;

namespace UnityEngine
{
	public sealed class SerializeField : Attribute { }

	public sealed class HideInInspector : Attribute { }

	public abstract class PropertyAttribute : Attribute { }

	public sealed class HeaderAttribute : PropertyAttribute
	{
		public HeaderAttribute(string header) { }
	}

	public sealed class RangeAttribute : PropertyAttribute
	{
		/// <summary>
		/// Keeps neither bound; Unity's RangeAttribute exposes them as min and max fields.
		/// </summary>
		public RangeAttribute(float min, float max) { }
	}

	public sealed class TextAreaAttribute : PropertyAttribute { }

	public sealed class CreateAssetMenuAttribute : Attribute
	{
		public string menuName { get; set; }
	}

	public sealed class ExecuteInEditMode : Attribute { }

	public interface ISerializationCallbackReceiver
	{
		void OnBeforeSerialize();
		void OnAfterDeserialize();
	}
}
