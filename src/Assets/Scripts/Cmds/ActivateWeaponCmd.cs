/*
 * A command that turns on weapons through GameUtil.SetWeaponStateRecursive on the context's game
 * object when its state is entered, then raises Finish immediately. It carries no data beyond its
 * type tag, and clones have no context, so SetContext must run before OnEnterState.
 */
using UnityEngine;
using System;
using aldetor;

namespace aldetor
{
  [System.Serializable]
  public class ActivateWeaponCmd : ICommand
  {
    CommandContext context;
    public event Action Finish;

    public void SetContext(CommandContext _context)
    {
      context = _context;
    }

    public void OnEnterState()
    {
      var go = context.GetGameObject();
      if(go != null)
      {
        GameUtil.SetWeaponStateRecursive(go, true, false);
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

    public void OnDrawGizmos(Transform _transform, bool _selected)
    {
    }

    public SerializableCommand Serialize()
    {
      return new SerializableCommand{ type = CommandType.ActivateWeaponCmd};
    }

    public void Deserialize(SerializableCommand _data)
    {

    }

    public ICommand Clone()
    {
      return new ActivateWeaponCmd();
    }
  }
}
