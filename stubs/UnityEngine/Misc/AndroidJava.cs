// Stand-in for Unity's UnityEngine.AndroidJavaClass: logs each call and returns defaults (no Java here).
namespace UnityEngine
{
	public class AndroidJavaClass
	{
		private readonly string className;

		public AndroidJavaClass(string className) { this.className = className; }

		public void CallStatic(string methodName, params object[] args) => Debug.Log("AndroidJava " + className + "." + methodName + "(" + string.Join(", ", args) + ")");

		public T CallStatic<T>(string methodName, params object[] args)
		{
			CallStatic(methodName, args);
			return default;
		}
	}
}
