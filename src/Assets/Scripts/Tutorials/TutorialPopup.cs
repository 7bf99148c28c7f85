/*
 * Shows a tutorial popup with a sprite and text on its left or right side, hiding the other side's
 * elements. The modal variant can pause the game through the scene's TouchController and waits for
 * its next touch or touch release. When that comes, it unsubscribes and raises PopupTapped.
 * SelectObject points the TutorialSelector at a scene object and activates it.
 */
using UnityEngine;
using UnityEngine.UI;

namespace aldetor
{
	public class TutorialPopup : MonoBehaviour {
			
		[Header("Left")]
		public	TextIteratorBehaviour	TextFieldLeft;
		public	Image					TutorialImageLeft;

		[Header("Right")]
		public	TextIteratorBehaviour	TextFieldRight;
		public	Image					TutorialImageRight;

		public GameObject Popup;
		public event System.Action PopupTapped;

		public TutorialSelector Selector;
		private TouchController touchController;

		public Transform TopPosition;
		public Transform CenterPosition;

		void OnEnable(){
			// Looked up on enable, and both ShowModalPopup and OnNextTouch use it, so a scene
			// without a TouchController leaves it null.
			touchController = FindObjectOfType<TouchController>();
		}

		public void ShowPopup(Sprite _sprite,string _text,TutorialPopupPosition _position){
			
				TutorialImageLeft.gameObject.SetActive(_position == TutorialPopupPosition.Left);
				TextFieldLeft.gameObject.SetActive(_position == TutorialPopupPosition.Left);
				TutorialImageRight.gameObject.SetActive(_position == TutorialPopupPosition.Right);
				TextFieldRight.gameObject.SetActive(_position == TutorialPopupPosition.Right);
				Popup.SetActive(true);
			Image image = TutorialImageLeft;
			TextIteratorBehaviour textField = TextFieldLeft;
			if(_position == TutorialPopupPosition.Right)
			{
				image = TutorialImageRight;
				textField = TextFieldRight;
			}

			image.sprite = _sprite;
			textField.SetText(_text);
		}

		public void ShowModalPopup(Sprite _sprite,string _text,TutorialPopupPosition _position,bool _pauseGame,bool _onTouchUp){
			if(_pauseGame)
				touchController.PauseGameTutorial();
			if (_onTouchUp)
				touchController.OnNextTouchUp += OnNextTouch;
			else
				touchController.OnNextTouch += OnNextTouch;

			ShowPopup(_sprite,_text,_position);
		}
		public void HidePopup(){
			Popup.SetActive(false);
		}

		private void OnNextTouch(){	
			// Both events are cleared because either one may have been subscribed. Removing the
			// handler before raising PopupTapped makes each modal show deliver a single tap.
			touchController.OnNextTouchUp -= OnNextTouch;
			touchController.OnNextTouch -= OnNextTouch;
			if(PopupTapped != null)
				PopupTapped();
		}

		// Update is called once per frame
		void Update () {
		
		}


		public void SelectObject(GameObject _obj){
			Selector.Target = _obj.transform;
			Selector.gameObject.SetActive(true);
		}
	}

}
