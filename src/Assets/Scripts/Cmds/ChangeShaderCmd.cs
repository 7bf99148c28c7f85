/*
 * A command that assigns selectedShader to the material of every MeshRenderer under the context's
 * game object when its state is entered, and then raises Finish. Nothing is changed when either
 * the object or the shader is null. Serialize pushes the shader as an object, and Deserialize
 * reads it back as a Shader.
 */
using UnityEngine;
using System;
using aldetor;

namespace aldetor
{
  public class ChangeShaderCmd : ICommand
  {

    CommandContext context;
    public event Action Finish;
    public Shader selectedShader;

    public void SetContext(CommandContext _context)
    {
      context = _context;
    }

    public void OnEnterState()
    {
      var go = context.GetGameObject();
      if(go != null && selectedShader != null)
      {
        MeshRenderer[] mrs = go.GetComponentsInChildren<MeshRenderer>();
        for(int i = 0; i < mrs.Length; i++)
        {
          // Renderer.material gives each renderer its own material instance, so other objects that
          // share the original material keep their shader.
          mrs[i].material.shader = selectedShader;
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

    public void OnDrawGizmos(Transform _transform, bool _selected)
    {
    }

    public SerializableCommand Serialize()
    {
      SerializableCommand result = new SerializableCommand{ type = CommandType.ChangeShaderCmd};
      result.PushObject(selectedShader);
      return result;
    }

    public void Deserialize(SerializableCommand _data)
    {
      selectedShader = _data.ReadObject() as Shader;
    }

    public ICommand Clone()
    {
      ChangeShaderCmd cmd = new ChangeShaderCmd();
      cmd.selectedShader = selectedShader;
      return cmd;
    }

  }
}
