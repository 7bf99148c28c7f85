// Stand-in for Unity's UnityEngine.Behaviour: the enabled flag (fires OnEnable/OnDisable on MonoBehaviours).
namespace UnityEngine
{
	public class Behaviour : Component
	{
		[SerializeField] internal bool on = true;

		public bool enabled
		{
			get => on;
			set
			{
				if (on == value) return;
				on = value;
				(this as MonoBehaviour)?.Refresh();
			}
		}

		public bool isActiveAndEnabled => on && go.activeInHierarchy;
	}
}
