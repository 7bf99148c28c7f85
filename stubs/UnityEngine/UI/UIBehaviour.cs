// Stand-in for Unity's UnityEngine.EventSystems.UIBehaviour: the MonoBehaviour base of the UI widgets and the EventSystem.
namespace UnityEngine.EventSystems
{
	public abstract class UIBehaviour : MonoBehaviour
	{
	}
}
