/*
 * Two placements for a tutorial popup, Left and Right.
 */
namespace aldetor
{
	public enum TutorialPopupPosition
	{
		Left, Right
	}
}
