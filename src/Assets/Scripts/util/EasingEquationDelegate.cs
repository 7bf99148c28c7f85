namespace aldetor.util
{
	/// <summary>Value at time _t of an easing from _b by _c within _d.</summary>
	public delegate float EasingEquationDelegate(float _t, float _b, float _c, float _d);
}
