namespace aldetor
{
    /// <summary>Upgradable techs of a ship (sent to the server as text, see ShipLevelTypeExtension.toText).</summary>
    public enum ShipLevelType
    {
        Shield, Energy, Magnet, FocusWeapon, AreaWeapon, SecondaryWeapon, Health
    }
}
