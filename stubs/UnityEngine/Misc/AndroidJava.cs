// Stand-in for Unity's UnityEngine.AndroidJavaObject and AndroidJavaClass: log each call and return defaults (no Java here).
namespace UnityEngine
{
	public class AndroidJavaObject
	{
		private readonly string className;

		protected AndroidJavaObject(string className) { this.className = className; }

		public T CallStatic<T>(string methodName, params object[] args)
		{
			CallStatic(methodName, args);
			return default;
		}

		public void CallStatic(string methodName, params object[] args)
		{
			Debug.Log("AndroidJava " + className + "." + methodName + "(" + string.Join(", ", args) + ")");
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
	}
}
