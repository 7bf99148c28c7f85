/*
 * Fade state: none, fading in, or fading out.
 */
namespace aldetor
{
	public enum FadeStates
	{
		None, FadeIn, FadeOut
	}
}
