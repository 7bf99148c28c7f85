// Stand-in for Unity's UnityEngine.UI.Dropdown: keeps the selected index.
namespace UnityEngine.UI
{
	public class Dropdown : Selectable
	{
		[field: SerializeField] public int value { get; set; }
	}
}
