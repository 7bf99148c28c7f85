// Stand-in for Unity's UnityEngine.Resources: LoadAll answers the assets the host registered with Engine.AddResource.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Resources
	{
		/// <summary>Every asset of type T registered under exactly this folder (case-insensitive).</summary>
		public static T[] LoadAll<T>(string path) where T : Object
		{
			var l = new List<T>();
			foreach (var r in Engine.resources)
				if (string.Equals(r.path, path, StringComparison.OrdinalIgnoreCase) && r.asset is T t) l.Add(t);
			return l.ToArray();
		}
	}
}
