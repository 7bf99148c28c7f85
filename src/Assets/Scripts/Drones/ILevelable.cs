/*
 * Declares no members, so implementing it only marks a type.
 */
namespace aldetor
{
	public interface ILevelable
	{
	}
}
