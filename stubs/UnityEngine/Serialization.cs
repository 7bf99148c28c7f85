// Stand-in for the part of Unity's serializer that Instantiate uses: copies serialized fields, re-pointing references into the copied hierarchy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	internal static class Serialization
	{
		static readonly Dictionary<Type, List<FieldInfo>> fields = new Dictionary<Type, List<FieldInfo>>();
		static readonly Dictionary<Type, bool> serializable = new Dictionary<Type, bool>();
		static readonly Assembly engine = typeof(Object).Assembly;

		internal static object New(Type t) => t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
			? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);

		/// <summary>Copies src's serialized fields into dst, by Unity's rules: public or [SerializeField], not [NonSerialized] or readonly, of a serializable type.</summary>
		internal static void Copy(object src, object dst, Dictionary<object, object> map, int depth)
		{
			(src as ISerializationCallbackReceiver)?.OnBeforeSerialize();
			foreach (var f in Fields(src.GetType()))
				if (TryCopy(f.GetValue(src), map, depth, out var v)) f.SetValue(dst, v);
			(dst as ISerializationCallbackReceiver)?.OnAfterDeserialize();
		}

		static List<FieldInfo> Fields(Type type)
		{
			if (fields.TryGetValue(type, out var l)) return l;
			l = new List<FieldInfo>();
			for (var t = type; t != null; t = t.BaseType)
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (!f.IsDefined(typeof(NonSerializedAttribute)) && Serializable(f.FieldType)
						&& !f.IsInitOnly && (f.IsPublic || f.IsDefined(typeof(SerializeField))))
						l.Add(f);
			return fields[type] = l;
		}

		static bool Serializable(Type t)
		{
			if (serializable.TryGetValue(t, out var s)) return s;
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) s = true;
			else if (typeof(Delegate).IsAssignableFrom(t)) s = false;
			else if (t.IsArray) s = t.GetArrayRank() == 1 && Serializable(t.GetElementType());
			else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) s = Serializable(t.GetGenericArguments()[0]);
			else if (t.Namespace != null && t.Namespace.StartsWith("System")) s = false;
			else s = t.IsValueType && t.Assembly == engine || t.IsDefined(typeof(SerializableAttribute), false) && !t.IsAbstract;
			return serializable[t] = s;
		}

		static bool TryCopy(object v, Dictionary<object, object> map, int depth, out object r)
		{
			r = v;
			// A null field stays null in the copy, whereas Unity's serializer gives the copy an
			// empty list or array, or a default instance of a [Serializable] class, in its place.
			if (v == null || v is string) return true;
			var t = v.GetType();
			if (t.IsPrimitive || t.IsEnum || t.IsValueType && t.Assembly == engine) return true;
			if (v is Object o)
			{
				if (map.TryGetValue(o, out var c)) r = c;
				return true;
			}
			if (depth >= 10) return false;
			if (v is Array a)
			{
				var na = Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++)
					if (TryCopy(a.GetValue(i), map, depth + 1, out var x)) na.SetValue(x, i);
				r = na;
			}
			else if (v is IList list)
			{
				var nl = (IList)Activator.CreateInstance(t);
				foreach (var item in list)
					if (TryCopy(item, map, depth + 1, out var x)) nl.Add(x);
				r = nl;
			}
			else
			{
				r = t.IsValueType ? v : New(t);
				Copy(v, r, map, depth + 1);
			}
			return true;
		}
	}
}
