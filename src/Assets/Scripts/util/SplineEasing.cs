namespace aldetor.util
{
	/// <summary>
	/// Easing curves, named as their EasingEquations method (ValueEasing looks them up by value);
	/// the short names are the same curves. Linear (0) is the default.
	/// </summary>
	public enum SplineEasing
	{
		/// <summary>
		/// Values index ValueEasing's lookup table, which is sized by the largest value; a new
		/// curve needs an entry there.
		/// </summary>
		Linear,
		QuadEaseIn, QuadEaseOut, QuadEaseInOut, QuadEaseOutIn,
		ExpoEaseIn, ExpoEaseOut, ExpoEaseInOut, ExpoEaseOutIn,
		CircEaseIn, CircEaseOut, CircEaseInOut, CircEaseOutIn,
		BounceEaseIn, BounceEaseOut, BounceEaseInOut, BounceEaseOutIn,
		BackEaseIn, BackEaseOut, BackEaseInOut, BackEaseOutIn,
		SineEaseIn, SineEaseOut, SineEaseInOut, SineEaseOutIn,
		CubicEaseIn, CubicEaseOut, CubicEaseInOut, CubicEaseOutIn,
		QuartEaseIn, QuartEaseOut, QuartEaseInOut, QuartEaseOutIn,
		QuintEaseIn, QuintEaseOut, QuintEaseInOut, QuintEaseOutIn,
		ElasticEaseIn, ElasticEaseOut, ElasticEaseInOut, ElasticEaseOutIn,

		/// <summary>
		/// Aliases share the value, so ToString may give either name.
		/// </summary>
		QuadIn = QuadEaseIn, QuadOut = QuadEaseOut, QuadInOut = QuadEaseInOut,
		CubicOut = CubicEaseOut, OutCubic = CubicEaseOut, ExpoOut = ExpoEaseOut,
		BackIn = BackEaseIn, BackOut = BackEaseOut, BounceOut = BounceEaseOut,
		InElasticCubic = ElasticEaseIn
	}
}
