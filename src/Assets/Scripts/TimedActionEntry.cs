using System;

namespace aldetor
{
	/// <summary>
	/// An action of a TimedAction and the time at which it runs.
	/// </summary>
	public class TimedActionEntry
	{
		/// <summary>
		/// When action runs, measured by the owning TimedAction.
		/// </summary>
		public float time;
		public Action action;
	}
}
