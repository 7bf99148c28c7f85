// Stand-in for Unity's UnityEngine.JsonUtility, handed on to Newtonsoft.Json with Unity's rules: fields only (public or [SerializeField]), of serializable types; null strings, lists and [Serializable] objects written as "", [] and default objects; enums as numbers.
using System;
using System.Collections.Generic;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
	public static class JsonUtility
	{
		private static readonly JsonSerializerSettings settings = new JsonSerializerSettings
		{
			ContractResolver = new UnityFields(),
			ObjectCreationHandling = ObjectCreationHandling.Replace,
			ConstructorHandling = ConstructorHandling.AllowNonPublicDefaultConstructor,
			DateParseHandling = DateParseHandling.None
		};

		/// <summary>
		/// A top-level array or list is written as a JSON array here, while Unity's JsonUtility
		/// handles only objects at the top level.
		/// </summary>
		public static string ToJson(object obj) => obj == null ? "" : JsonConvert.SerializeObject(obj, settings);
		public static T FromJson<T>(string json) => (T)FromJson(json, typeof(T));
		public static object FromJson(string json, Type type) => string.IsNullOrEmpty(json) ? null : JsonConvert.DeserializeObject(json, type, settings);

		private class UnityFields : DefaultContractResolver
		{
			protected override List<MemberInfo> GetSerializableMembers(Type type)
			{
				List<MemberInfo> fields = new List<MemberInfo>();
				for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
				{
					int at = 0;
					foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if ((f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute)) && Serializable(f.FieldType))
							fields.Insert(at++, f);
				}
				return fields;
			}

			protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
			{
				JsonProperty p = base.CreateProperty(member, memberSerialization);
				p.Readable = p.Writable = true;
				p.ValueProvider = new NullAsDefault(p.ValueProvider, p.PropertyType);
				return p;
			}

			private static bool Serializable(Type t)
			{
				if (t.IsPrimitive || t.IsEnum || t == typeof(string)) return true;
				Type e = Element(t);
				if (e != null) return Element(e) == null && Serializable(e);
				if (typeof(Object).IsAssignableFrom(t) || t.IsAbstract || t.IsInterface || t.Namespace?.StartsWith("System") == true) return false;
				return t.IsDefined(typeof(SerializableAttribute), false) || (t.IsValueType && t.Assembly == typeof(JsonUtility).Assembly);
			}

			private static Type Element(Type t)
			{
				if (t.IsArray) return t.GetArrayRank() == 1 ? t.GetElementType() : typeof(object);
				return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) ? t.GetGenericArguments()[0] : null;
			}
		}

		/// <summary>Unity's serializer has no null for strings, lists and nested objects: it writes "", [] and a default object.</summary>
		private class NullAsDefault : IValueProvider
		{
			private readonly IValueProvider inner;
			private readonly Type type;

			public NullAsDefault(IValueProvider inner, Type type) { this.inner = inner; this.type = type; }

			public void SetValue(object target, object value) => inner.SetValue(target, value);

			public object GetValue(object target)
			{
				object v = inner.GetValue(target);
				if (v != null || type.IsValueType) return v;
				if (type == typeof(string)) return "";
				if (type.IsArray) return Array.CreateInstance(type.GetElementType(), 0);
				// Unity stops nesting default objects after ten levels; this stub sets no such
				// limit on the default objects it creates.
				return Activator.CreateInstance(type, true);
			}
		}
	}
}
