/*
 * A one-step command that switches off the weapons on the context's spawned object, if one is
 * attached. It raises Finish inside OnEnterState, so the run advances in the same call. It carries
 * no data, so Serialize stores only its type tag and Clone returns a fresh instance.
 */
using UnityEngine;
using System;

namespace aldetor
{
	[Serializable]
	public class DeactivateWeaponCmd : ICommand
	{
		private CommandContext context;
		public event Action Finish;

		public void SetContext(CommandContext _context)
		{
			context = _context;
		}

		public void OnEnterState()
		{
			GameObject g = context.GetGameObject();
			if (g != null)
			{
				GameUtil.SetWeaponStateRecursive(g, false, false);
			}
			if (Finish != null) Finish();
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
			return new SerializableCommand { type = CommandType.DeactivateWeaponCmd };
		}

		public void Deserialize(SerializableCommand _data)
		{
		}

		public ICommand Clone()
		{
			return new DeactivateWeaponCmd();
		}
	}
}
