/*
 * A command that activates the Boss on the context's game object when its state is entered,
 * provided both exist, and then raises Finish at once. It serializes as a bare type tag. Clone
 * returns a fresh instance without a context, so SetContext must be called on the copy before
 * OnEnterState.
 */
using UnityEngine;
using System;
using aldetor;

namespace aldetor
{
  public class ActivateBossCmd : ICommand
  {
    private CommandContext context;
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
        Boss boss = go.GetComponent<Boss>();
        if (boss != null)
        {
          boss.ActivateBoss();
        }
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
      return new SerializableCommand{ type = CommandType.ActivateBossCmd};
    }

    public void Deserialize(SerializableCommand _data)
    {

    }

    public ICommand Clone()
    {
      return new ActivateBossCmd();
    }

  }
}
