/*
 * Holds one active state and, when switching, calls OnExit on the old state and OnEnter on the new
 * one; passing null clears it.
 */
using aldetor;

namespace aldetor.gamecontext
{
	public class ContextStateMachine
	{
		private IContextState activeState = null;

		public void SwitchState(IContextState _state)
		{
			if(activeState != null)
				activeState.OnExit();

			activeState = _state;

			if(activeState != null)
				activeState.OnEnter();
		}

		public void Update()
		{
			if(activeState != null)
				activeState.OnUpdate();
		}
	}
}
