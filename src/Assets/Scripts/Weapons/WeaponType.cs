/*
 * Enumerates three weapon kinds, numbered 0 to 2 in declaration order.
 */
namespace aldetor
{
	public enum WeaponType
	{
		Focus, Area, Secondary
	}
}
