/*
 * A command that applies one game state change, chosen by Mode, when its state is entered, and
 * then raises Finish at once. Pause and resume call the tutorial methods on the scene's
 * TouchController. Slow motion calls TimeManager.SetTimeScale with TacticSpeed and 0.3f, and fades
 * in the HUD abilities. Mode is stored as its integer value, so reordering GameStateCmdEnum
 * changes the meaning of saved commands.
 */
using UnityEngine;
using System;
using aldetor;

namespace aldetor
{
  public class ChangeGameStateCmd : ICommand
  {
    public event Action Finish;
    public GameStateCmdEnum Mode;

    public void SetContext(CommandContext _context)
    {

    }

    public void OnEnterState()
    {
      // The TouchController is searched on every entry, before Mode is checked, whatever the mode
      // is.
      TouchController controller = GameObject.FindObjectOfType<TouchController>();
      if(Mode == GameStateCmdEnum.PauseGame)
      {
        controller.PauseGameTutorial();
      }
      if(Mode == GameStateCmdEnum.ResumeGame)
      {
        controller.ResumeGameTutorial();
      }
      if (Mode == GameStateCmdEnum.SetSlowMotionMode)
      {
        TimeManager timeManager = GameObject.FindObjectOfType<TimeManager>();
        timeManager.SetTimeScale(TimeManager.TacticSpeed, 0.3f);
        
        HudController hudController = GameObject.FindObjectOfType<HudController>();
        hudController.FadeInAbilities();
      }

      if(Finish != null)
      {
        Finish();
      }
    }
    public void OnExitState()
    {
    }

    public void OnUpdate()
    {

    }

    public void OnDrawGizmos(Transform _transform, bool selected)
    {

    }

    public SerializableCommand Serialize()
    {
      SerializableCommand data = new SerializableCommand();
      data.type = CommandType.ChangeGameState;
      data.PushInt((int)Mode);
      return data;

    }

    public void Deserialize(SerializableCommand _data)
    {
      Mode = (GameStateCmdEnum)_data.ReadInt();
    }

    public ICommand Clone()
    {
      ChangeGameStateCmd cmd = new ChangeGameStateCmd();
      cmd.Mode = Mode;
      return cmd;
    }

    public enum GameStateCmdEnum
    {
      PauseGame,
      ResumeGame,
      SetSlowMotionMode,
    }

  }
}
