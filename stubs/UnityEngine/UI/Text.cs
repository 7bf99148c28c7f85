// Stand-in for Unity's UnityEngine.UI.Text: keeps its text; draws nothing.
namespace UnityEngine.UI
{
	public class Text : Graphic
	{
		[field: SerializeField] public string text { get; set; } = "";
	}
}
