namespace aldetor
{
    /// <summary>What a player shield absorbs: Nothing limits it (all damage), Laser or Projectile only that damage.</summary>
    public enum PlayerShieldType
    {
        Nothing, Laser, Projectile
    }
}
