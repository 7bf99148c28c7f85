/// <summary>
/// Three quality levels for weapon hits, declared outside any namespace.
/// </summary>
public enum WeaponHitQuality
{
    Low, Medium, High
}
