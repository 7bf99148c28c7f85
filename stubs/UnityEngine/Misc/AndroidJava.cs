// Stand-in for Unity's UnityEngine.AndroidJavaClass: logs each call and returns defaults (no Java here), so Dispose has no handle to release.
namespace UnityEngine
{
	public class AndroidJavaClass : System.IDisposable
	{
		private readonly string className;

		public AndroidJavaClass(string className) { this.className = className; }

		public void CallStatic(string methodName, params object[] args) => Debug.Log("AndroidJava " + className + "." + methodName + "(" + string.Join(", ", args) + ")");

		public T CallStatic<T>(string methodName, params object[] args)
		{
			CallStatic(methodName, args);
			// Always default here; Unity returns Java's result.
			return default;
		}

		public void Dispose() { }
	}
}
