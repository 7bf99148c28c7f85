namespace aldetor
{
	/// <summary>None: no touch in progress; Down, Pressed, Up: the frames of one touch.</summary>
	public enum TouchState
	{
		/// <summary>
		/// None is 0, so an unassigned TouchState means no touch.
		/// </summary>
		None, Down, Pressed, Up
	}
}
