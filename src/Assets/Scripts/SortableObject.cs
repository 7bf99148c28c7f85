namespace aldetor
{
	/// <summary>
	/// An object with the value it is sorted by.
	/// </summary>
	public class SortableObject<T>
	{
		public T Object;
		/// <summary>
		/// Sort key read by whatever sorts these objects.
		/// </summary>
		public float order;
	}
}
