namespace aldetor
{
	/// <summary>Game (also named ShipMovement): the ship follows the finger.</summary>
	public enum TouchMode
	{
		/// <summary>
		/// Intro is 0, so an unassigned TouchMode reads as Intro.
		/// </summary>
		Intro, Game, Targeting, PlayerDead,
		ShipMovement = Game
	}
}
