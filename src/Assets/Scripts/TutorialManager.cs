/*
 * Runs tutorials as chains of dialog overlays tied to screens. OnScreen picks the first loaded
 * TutorialConfig for the new screen whose conditions pass, optionally limits clicks to listed
 * button ids, and shows its first dialog. Each overlay click advances to the next dialog; after
 * the last one it pops the overlay, may pop the screen and may start a follow-up config. Buttons
 * register themselves, so a highlight prefab can be attached to the configured button once the
 * dialog index reaches startHighlightAtIdx.
 */
using System.Collections.Generic;
using System;
using aldetor.ui;
using UnityEngine;

namespace aldetor {
    public class TutorialManager {
	
	#region singleton
	public static TutorialManager Instance {
		get {
			if(instance == null) {
				instance = new TutorialManager();
			}
			return instance;
		}
	}
	private static TutorialManager instance;
	private TutorialManager() {
		tutorialSteps = Resources.LoadAll<TutorialConfig>("Config");
	}
	#endregion

	public event Action<string> TutorialButtonClicked;
	
	private TutorialConfig[] tutorialSteps;
	
	private bool blockButtons = false;
	private HashSet<string> enabledButtons = new HashSet<string>();
	
	private TutorialConfig currentTutorial;
	private int nextTutorialDialogIdx;
	
	private Dictionary<string, TutorialAwareButton> knownButtons = new Dictionary<string, TutorialAwareButton>();
	
	private TutorialHighlight currentHighlight;
	
	private void BlockButtons() {
		blockButtons = true;
	}
	
	public void AddEnabledButtonId(string _id) {
		enabledButtons.Add(_id);
	}
	
	public void ResetButtonConfig() {
		blockButtons = false;
		enabledButtons.Clear();
	}
	
	/// <summary>
	/// Doubles as the click hook: while buttons are blocked, an allowed id fires
	/// TutorialButtonClicked and removes the highlight if it belongs to that button. With no block,
	/// every id is allowed and nothing fires.
	/// </summary>
	public bool isButtonEnabled(string _id) {
		if(!blockButtons){
			return true;	
		}
		bool result = enabledButtons.Contains(_id);
		if(result) {
			if(TutorialButtonClicked != null) {
				TutorialButtonClicked(_id);
			}
			if(currentTutorial.highlightButton && currentTutorial.highlightButtonId == _id) {
				if(currentHighlight != null) {
					GameObject.Destroy(currentHighlight.gameObject);
					currentHighlight = null;
				}
			}
		}
		return result;
	}
	
	/// <summary>
	/// Resets the tutorial, button block and dialog index before searching, so a screen with no
	/// matching config lifts any earlier blocking.
	/// </summary>
	public void OnScreen(IScreen _screen) {
		currentTutorial = null;
		ResetButtonConfig();
		nextTutorialDialogIdx = 0;
		for(int i = 0; i < tutorialSteps.Length; i++) {
			if(tutorialSteps[i].Screen == _screen) {
				if(tutorialSteps[i].tutorialConditions.Evaluate()) {
					ApplyTutorialConfig(tutorialSteps[i]);
					break;
				}
			}
		}
	}

	private void ApplyTutorialConfig(TutorialConfig _config) {
		currentTutorial = _config;
		if(_config.blockButtons) {
			BlockButtons();
			for(int i = 0; i < _config.enabledButtons.Count; i++) {
				AddEnabledButtonId(_config.enabledButtons[i]);
			}
		}
		ShowNextTutorialDialog();
	}
	
	/// <summary>
	/// A later button with the same id replaces the earlier one; it is highlighted at once if the
	/// running tutorial has already reached its highlight index.
	/// </summary>
	public void RegisterButton(TutorialAwareButton _button) {
		if(!knownButtons.ContainsKey(_button.TutorialId)) {
			knownButtons.Add(_button.TutorialId, _button);
		} else {
			knownButtons[_button.TutorialId] = _button;
		}
		
		if(currentTutorial != null) {
			if(currentTutorial.highlightButton && _button.TutorialId == currentTutorial.highlightButtonId){
				if(currentTutorial.startHighlightAtIdx <= nextTutorialDialogIdx) {
					ActivateButtonHighlight(currentTutorial.highlightButtonId);
				}
			} 
		}
		
	}
	
	private void ActivateButtonHighlight(string _tutorialId) {
		TutorialAwareButton target = null;
		if(knownButtons.ContainsKey(_tutorialId)) {
			target = knownButtons[_tutorialId];
		}
		if(target != null) {
			if(currentHighlight != null) {
				GameObject.Destroy(currentHighlight.gameObject);
			}
			// Only one highlight exists at a time: the old one is destroyed before the new one is
			// created and placed under the tutorial screen transform.
			GameObject highlight = (GameObject)GameObject.Instantiate(currentTutorial.HighlightPrefab.gameObject, Vector3.zero, Quaternion.identity);
			TutorialHighlight tutHighlight = highlight.GetComponent<TutorialHighlight>();
			tutHighlight.SetTarget(target);
			ScreenController.Instance.AddToTutorialScreenTransform(highlight.transform);
			currentHighlight = tutHighlight;
		}
	}
	
	public void UnregisterButton(TutorialAwareButton _button) {
		if(currentHighlight != null && currentHighlight.Target == _button) {
			GameObject.Destroy(currentHighlight.gameObject);
			currentHighlight = null;
		}
		if(knownButtons.ContainsKey(_button.TutorialId)) {
			knownButtons.Remove(_button.TutorialId);
		}
	}
	
	private void ShowNextTutorialDialog() {
		if(currentTutorial != null) {
			// Index 0 pushes the first overlay; later indices pop the previous overlay first, so
			// one tutorial overlay is on the stack at a time.
			if(currentTutorial.dialog.Count > nextTutorialDialogIdx) {
				TutorialConfig.TutorialDialog dialog = currentTutorial.dialog[nextTutorialDialogIdx];
				TutorialOverlay.Config config = new TutorialOverlay.Config(){ClickedCallback = onTutorialOverlayClicked};
				if(nextTutorialDialogIdx == 0) {
					ScreenController.Instance.PushStoryOverlay(dialog.Overlay, config);
				} else {
					ScreenController.Instance.PopStoryOverlay();
					ScreenController.Instance.PushStoryOverlay(dialog.Overlay, config);
				}
				nextTutorialDialogIdx++;
			} else {
				// All dialogs have been shown; the follow-up config restarts at index 0 and shows
				// its own first dialog through ApplyTutorialConfig.
				ScreenController.Instance.PopStoryOverlay();
				if(currentTutorial.PopScreenOnCompletion) {
					ScreenController.Instance.PopScreen();
				}
				if(currentTutorial.NextTutorialOnClick != null) {
					ResetButtonConfig();
					nextTutorialDialogIdx = 0;
					ApplyTutorialConfig(currentTutorial.NextTutorialOnClick);
				}
			}
			// Checked after advancing, so with startHighlightAtIdx 1 the highlight appears as soon
			// as the first dialog is shown, because the index is then 1.
			if(currentTutorial.highlightButton && currentTutorial.startHighlightAtIdx <= nextTutorialDialogIdx) {
				Debug.Log("Activate here!");
				ActivateButtonHighlight(currentTutorial.highlightButtonId);
			}
		}
	}

	private void onTutorialOverlayClicked() {
		ShowNextTutorialDialog();
	}
		
	
}
}
