/*
 * Two touch control modes, Free (0) and Follow (1).
 */
namespace aldetor
{
	public enum TouchControllMode
	{
		Free, Follow
	}
}
