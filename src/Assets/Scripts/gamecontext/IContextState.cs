/*
 * Contract for a state with enter, per-update and exit callbacks.
 */
namespace aldetor.gamecontext
{
	public interface IContextState
	{
		void OnEnter();
		void OnUpdate();
		void OnExit();
	}
}
