using UnityEngine;

namespace aldetor
{
	/// <summary>
	/// Drives the highlight fades of the mission's Environment objects once per frame (added by LevelManager).
	/// </summary>
	public class EnvironmentManagerBehaviour : MonoBehaviour
	{
		void Update()
		{
			Environment.UpdateAll(Time.deltaTime);
		}
	}
}
