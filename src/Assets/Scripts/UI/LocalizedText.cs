/*
 * Fills a Text from a template string, replacing its ##1## and ##2## markers with the given
 * arguments. If a TextIteratorBehaviour is attached, the result goes through it and is typed out
 * gradually; otherwise it is set on the Text directly.
 */
using UnityEngine;
using UnityEngine.UI;

using aldetor;

public class LocalizedText : MonoBehaviour, ISanityCheck {

	public bool ApplyOnStart = false;

	[TextArea]
	public string Text;

	private Text textComponent;

	private TextIteratorBehaviour textIterator;

	private void Awake() {
		textComponent = GetComponent<Text>();
		textIterator = GetComponent<TextIteratorBehaviour>();
	}

	private void Start() {
		if (ApplyOnStart) {
			// Shows the template as written, markers included.
			SetTextInternal(Text);
		}
	}

	private void SetTextInternal(string _text) {
		if (textIterator != null) {
			textIterator.SetText(_text);
		}
		else if (textComponent != null){
			textComponent.text = _text;
		}
	}

	public void SetText(int _1) {
		SetText(_1.ToString());
	}

	public void SetText(string _1) {
		SetTextInternal(Text.Replace("##1##", _1));
	}

	public void SetText(int _1, int _2) {
		SetText(_1.ToString(), _2.ToString());
	}

	public void SetText(string _1, string _2) {
		// Example: the template "Wave ##1## of ##2##" with SetText(3, 10) gives "Wave 3 of 10".
		string toSet = Text.Replace("##1##", _1);
		toSet = toSet.Replace("##2##", _2);
		SetTextInternal(toSet);
	}

	public bool DoSanityCheck() {
		bool ret = true;

		if (GetComponent<Text>() == null) {
			Debug.LogWarning("Localized Text needs a Text Component!", this.gameObject);
			ret = false;
		}

		return ret;
	}
}
