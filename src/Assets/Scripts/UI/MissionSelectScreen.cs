/*
 * Builds the mission selection menu. In Start it fills the ship's three ability slots, creates one
 * button per ordered mission up to the number of slots, and picks a starting mission and
 * difficulty category. Clicks on mission and category buttons go through selectMission and
 * selectCategory, which share selectedMissionIdx and selectedCategory and refresh the labels,
 * quest toggles and score. The selection is written to MissionManager at once and sent to the
 * server after a delay or on destroy. Starting a mission also stores it in GameContext state, so
 * the next visit can restore it. Fades run on an Animation component that Update polls.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using aldetor;
using aldetor.balancing;
using aldetor.server;
using aldetor.server.command;
using aldetor.ui;

namespace aldetor.ui
{
	public class MissionSelectScreen : IScreen
	{
		[Header("Anims")]
		public AnimationClip FadeInAnim;
		public AnimationClip FadeOutAnim;
		private Animation animationComp;
		/// <summary>
		/// Callback of the fade that is playing; Update calls it once the Animation component stops
		/// playing, then clears it.
		/// </summary>
		private Action animEndedCallback;

		[Header("Abilities")]
		public Button AbilityScreenButton;
		public IScreen AbilityScreen;
		public Transform[] AbilityTransforms;

		[Header("Missions")]
		public ScrollRect missionScrollRect;
		/// <summary>
		/// Local x range that setMissionScroll maps linearly onto the 0..1 horizontal scroll
		/// position: a slot at minX scrolls to 0 and one at maxX scrolls to 1.
		/// </summary>
		public float minX = 0.0f;
		public float maxX = 0.0f;

		public Transform[] MissionTransforms;
		public MissionSelectButton MissionButton;
		/// <summary>
		/// One button per mission slot, matched by index to missions and MissionTransforms; it is
		/// shorter than missions when there are fewer slots than missions.
		/// </summary>
		private MissionSelectButton[] missionButtons;

		private List<MissionConfig> missions;
		/// <summary>
		/// Index into missions and missionButtons of the mission on display;
		/// onStartMissionButtonClicked and SendSelectedToServer read it.
		/// </summary>
		private int selectedMissionIdx = 0;
		private MissionCategory selectedCategory = MissionCategory.EASY;

		public Button StartMissionButton;

		[Header("Mission Name")]
		public LocalizedText SectorName;
		public Text MissionName;

		[Header("Unlocked Mission Info")]
		public GameObject UnlockedMissionParent;
		public LocalizedText Score;
		
		[Serializable]
		public class MissionSelectScreenCategoryButtonConfig 
		{
			public MissionCategory Category;
			public Button Button;
		}
		public MissionSelectScreenCategoryButtonConfig[] CategoryButtons;

		[Header("Quests")]
		public ImageToggleWithText[] QuestInfo;

		[Header("Locked Mission Info")]
		public GameObject LockedMissionParent;
		public LocalizedText MissingSectorText;
		public LocalizedText MissingQuestsText;

		void Awake()
		{
			// An Animation already on the object is reused as it is. Only when none exists is one
			// added and given both fade clips, so a preset component must already carry clips
			// under the FadeInAnim and FadeOutAnim names.
			this.animationComp = this.GetComponent<Animation>();
			if (!this.animationComp)
			{
				this.animationComp = this.gameObject.AddComponent<Animation>();
				this.animationComp.AddClip(this.FadeInAnim, this.FadeInAnim.name);
				this.animationComp.AddClip(this.FadeOutAnim, this.FadeOutAnim.name);
			}
		}

		MissionConfig newPossibleMission()
		{
			// Compares the missions unlocked now with the list stored on the previous call and
			// returns the last new one in GetOrderedMissions order. For example, stored [A, B]
			// with A, B and C unlocked returns C. With nothing stored, every unlocked mission
			// counts as new, so the last unlocked one is returned.
			List<String> prevMissions = GameContext.Instance.ReadStateObject<List<String>>("LAST_PLAYABLE_MISSIONS");
			if (prevMissions == null)
			{
				prevMissions = new List<String>();
			}

			MissionManager mm = MissionManager.Instance;
			List<MissionConfig> lst = mm.GetOrderedMissions();
			List<String> nowMissions = new List<String>();
			MissionConfig retMission = null;
			for(int i = 0; i < lst.Count; ++i)
			{
				if (mm.IsMissionUnlocked(lst[i].id))
				{
					nowMissions.Add(lst[i].id);
					if (!prevMissions.Contains(lst[i].id))
					{
						retMission = lst[i];
					}
				}
			}

			// The current list is stored on every call, so a mission counts as new only the first
			// time the screen opens after it unlocks; with no additions the result is null.
			GameContext.Instance.SetState("LAST_PLAYABLE_MISSIONS", nowMissions);
			return retMission;
		}

		void setMissionScroll(String _missionId)
		{
			float missionPosX = 0.0f;
			for (int i = 0; i < this.missionButtons.Length; ++ i) 
			{
				if (this.missions[i].id == _missionId)
				{
					missionPosX = this.MissionTransforms[i].localPosition.x;
					break;
				}
			}
			// Example: minX 0, maxX 1000 and a slot at x 250 give 0.25. An id that is not found
			// leaves missionPosX at 0.
			float scrollPos = (missionPosX - this.minX) / (this.maxX - this.minX);
			this.missionScrollRect.horizontalNormalizedPosition = scrollPos;
		}

		void Start()
		{
			this.AbilityScreenButton.onClick.AddListener(this.onAbilityScreenButton);
			{
				String shipId = HangarManager.Instance.SelectedShipId;
				ShipConfig sc = PlayerShipManager.Instance.GetById(shipId);
				// Exactly three ability slots are filled, so the ship's Abilities and
				// AbilityTransforms each need at least three entries.
				for (int i = 0; i < 3; ++ i) 
				{
					ConsumableAbilityConfig abilityConfig = sc.Abilities[i];
					GameObject img = (GameObject)Instantiate(abilityConfig.MenuImage.gameObject, Vector3.zero, Quaternion.identity);
					img.transform.SetParent(this.AbilityTransforms[i], false);

					IconWithCount iwc = img.GetComponent<IconWithCount>();
					if (iwc) 
					{
						// A locked ability shows a count of 0 whatever the inventory holds.
						if (HangarManager.Instance.IsAbilityUnlocked(sc.id, abilityConfig.id))
							iwc.SetCount(InventoryManager.Instance.GetAbilityCount(abilityConfig.id));
						else
							iwc.SetCount(0);

					}
				}
			}

			MissionManager missionManager = MissionManager.Instance;
			this.missions = missionManager.GetOrderedMissions();
			// Missions beyond the number of slots get no button.
			int count = System.Math.Min(this.missions.Count, this.MissionTransforms.Length);
			this.missionButtons = new MissionSelectButton[count];

			this.StartMissionButton.onClick.AddListener(this.onStartMissionButtonClicked);

			for (int i = 0; i < count; ++ i) 
			{
				GameObject go = (GameObject)Instantiate(this.MissionButton.gameObject
				                                            ,Vector3.zero
				                                            ,Quaternion.identity);
				go.transform.SetParent(this.MissionTransforms[i], false);

				MissionSelectButton msb = go.GetComponent<MissionSelectButton>();
				// Labels are 1-based: index 0 shows "1".
				msb.SetText((i + 1).ToString());

				MissionConfig mission = this.missions[i];
				bool unlocked = MissionManager.Instance.IsMissionUnlocked(mission.id);
				msb.Locked = !unlocked;
				msb.Selected = false;

				for (int j = 0; j < msb.CategoryConfig.Length; ++ j) 
				{
					MissionSelectButton.MissionSelectButtonCategoryConfig entry = msb.CategoryConfig[j];
					// A category's quest toggles show only when both the mission and that category
					// are unlocked. The k-th toggle reflects the k-th MissionQuestType in enum
					// order, so ToggleList.Toggles needs at least as many entries as the enum has
					// values.
					if (unlocked && MissionManager.Instance.IsCategoryUnlocked(mission.id, entry.Category))
					{
						entry.ToggleList.gameObject.SetActive(true);
						int k = 0;
						foreach(MissionQuestType type in Enum.GetValues(typeof(MissionQuestType)))
						{
							entry.ToggleList.Toggles[k].Value = MissionManager.Instance.HasSucceededQuest(missions[i].id, entry.Category, type);
							k++;
						}
					}
					else
					{
						entry.ToggleList.gameObject.SetActive(false);
					}
				}

				this.missionButtons[i] = msb;
				// Copies the loop counter so each click handler keeps its own index; otherwise the
				// lambda would read the shared for-loop variable after the loop has ended.
				int idx = i;
				msb.Clicked += () => 
				{
					MissionConfig mc = this.missions[idx];
					// A mission click opens that mission on its highest playable category, not on
					// the category chosen before.
					MissionCategory highestPlayableCategory = missionManager.GetHighestPlayableCategory(mc.id);
					this.selectMission(mc.id, highestPlayableCategory);
				};
			}

			foreach(MissionSelectScreenCategoryButtonConfig entry in CategoryButtons)
			{
				entry.Button.onClick.AddListener(() => 
				{
					selectCategory(entry.Category);
				});
			}

			// Called on every Start, because the call also updates the stored list of unlocked
			// missions.
			MissionConfig newMissionConfig = newPossibleMission();

			// Order of the starting choice: a newly unlocked mission first, then the mission and
			// category saved by the last mission start, then the highest playable mission.
			if (newMissionConfig != null)
			{
				MissionCategory highestPlayableCategory = MissionManager.Instance.GetHighestPlayableCategory(newMissionConfig.id);
				setMissionScroll(newMissionConfig.id);
				this.selectMission(newMissionConfig.id, highestPlayableCategory);
			}
			else if (GameContext.Instance.ReadStateString("SELECTED_MISSION_ID") != null)
			{
				String missionSelectId = GameContext.Instance.ReadStateString("SELECTED_MISSION_ID");
				// The category was stored as its int value in onStartMissionButtonClicked and is
				// cast back here.
				MissionCategory category = (MissionCategory)GameContext.Instance.ReadStateInt("SELECTED_MISSION_CATEGORY");
				setMissionScroll(missionSelectId);
				this.selectMission(missionSelectId, category);
			}
			else
			{
				MissionConfig mc = MissionManager.Instance.GetHighestPlayableMission();
				MissionCategory highestPlayableCategory = MissionManager.Instance.GetHighestPlayableCategory(mc.id);
				setMissionScroll(mc.id);
				this.selectMission(mc.id, highestPlayableCategory);
			}
		}

		void onStartMissionButtonClicked()
		{
			MissionConfig mc = this.missions[this.selectedMissionIdx];
			// Saving the id and category here is what lets Start restore this selection the next
			// time the screen opens.
			GameContext.Instance.SetState("SELECTED_MISSION_ID", mc.id);
			GameContext.Instance.SetState("SELECTED_MISSION_CATEGORY", (int)selectedCategory);
			if (LoadingCanvas.Instance)
			{
				// With a loading canvas, the scene load starts only after its 0.5 s fade.
				LoadingCanvas.Instance.FadeToInfo(0.5f, () => 
				{
					SceneManager.LoadSceneAsync(mc.SceneId);
				});
			}
			else
			{
				SceneManager.LoadSceneAsync(mc.SceneId);
			}
		}

		private void selectMission(String _missionId, MissionCategory _category)
		{
			// Resolves an id to its index. An unknown id falls back to the first mission with the
			// default EASY category.
			for(int i = 0; i < this.missions.Count; ++ i)
			{
				if(this.missions[i].id == _missionId)
				{
					this.selectMission(i, _category);
					return;
				}
			}

			this.selectMission(0);
		}

		private void selectMission(int _idx, MissionCategory _category = MissionCategory.EASY)
		{
			for (int i = 0; i < this.missionButtons.Length; ++ i) 
			{
				// Exactly one button is marked selected; for an index past the last button, none
				// is.
				this.missionButtons[i].Selected = i == _idx;
			}

			this.selectedMissionIdx = _idx;
			// The sector number is 1-based, matching the button labels.
			this.SectorName.SetText((_idx + 1).ToString());

			MissionConfig mc = this.missions[_idx];
			this.MissionName.text = mc.Name;

			bool unlocked = MissionManager.Instance.IsMissionUnlocked(mc.id);
			this.StartMissionButton.interactable = unlocked;
			this.UnlockedMissionParent.SetActive(unlocked);
			this.LockedMissionParent.SetActive(!unlocked);
			
			if (unlocked)
			{
				for (int i = 0; i < CategoryButtons.Length; ++ i)
				{
					// Only categories unlocked for this mission keep a visible button.
					CategoryButtons[i].Button.gameObject.SetActive(MissionManager.Instance.IsCategoryUnlocked(mc.id, CategoryButtons[i].Category));
				}
				
				selectCategory(_category);
			}
			else
			{
				// Example: 10 needed quests with 7 done shows 3; a result of 0 or less hides the
				// text.
				int missingQuests = mc.NeededQuests - MissionManager.Instance.GetQuestCount();
				if (missingQuests > 0)
				{
					MissingQuestsText.SetText(missingQuests.ToString());
					MissingQuestsText.gameObject.SetActive(true);
				}
				else
				{
					MissingQuestsText.gameObject.SetActive(false);
				}

				// Passes the 0-based index, which equals the 1-based number of the mission before
				// this one, so sector 4 names sector 3. The text shows only while that previous
				// mission is not completed.
				MissingSectorText.SetText(_idx.ToString());
				MissingSectorText.gameObject.SetActive(!MissionManager.Instance.HasCompletedPreviousMission(mc.id));
			}
		}

		private void selectCategory(MissionCategory _category)
		{
			selectedCategory = _category;
			for (int i = 0; i < CategoryButtons.Length; i ++) 
			{
				// The button of the active category is disabled and every other one enabled, which
				// marks the current choice.
				CategoryButtons[i].Button.interactable = CategoryButtons[i].Category != _category;
			}
			
			MissionConfig config = missions[selectedMissionIdx];

			int j = 0;
			foreach(MissionQuestType type in Enum.GetValues(typeof(MissionQuestType)))
			{
				// Quest types past the QuestInfo slots are skipped, though j still counts them.
				if (j < this.QuestInfo.Length)
				{
					MissionQuestConfig quest = MissionQuestManager.Instance.GetMissionQuestConfig(type);
					
					// Without a quest config, the slot keeps its previous label text.
					if (quest != null)
					{
						this.QuestInfo[j].Text.text = quest.Name;
					}
					
					this.QuestInfo[j].Toggle.Value = MissionManager.Instance.HasSucceededQuest(config.id, _category, type);
				}
				j++;
			}
			
			Score.SetText(MissionManager.Instance.GetScore(config.id, _category).ToString());
			MissionManager.Instance.SetSelectedMission(config.id, _category);
			
			// MissionManager is updated at once, and the server 5 s later through
			// SendSelectedToServer. invokeQueued records that a call is pending so OnDestroy can
			// cancel it.
			this.invokeQueued = true;
			base.Invoke("SendSelectedToServer", 5f);
		}

		void onAbilityScreenButton()
		{
			ScreenController.Instance.PushScreen (this.AbilityScreen);
		}

		private bool invokeQueued = false;
		void OnDestroy()
		{
			// A pending delayed send is cancelled and replaced by an immediate one, so the current
			// selection still reaches the server when the screen goes away. The send happens even
			// when nothing was pending.
			if (this.invokeQueued)
			{
				this.invokeQueued = false;
				this.CancelInvoke("SendSelectedToServer");
			}

			this.SendSelectedToServer();
		}

		void Update()
		{
			if ((this.animEndedCallback != null) && (!this.animationComp.isPlaying))
			{
				// The callback is cleared before it runs, so a callback that starts another fade
				// keeps the new callback it sets.
				Action cb = this.animEndedCallback;
				this.animEndedCallback = null;
				cb();
			}
		}

		public override void Init(object _data)
		{
		}

		public override void Show()
		{
		}

		public override void FadeIn(Action _callback)
		{
			// Update fires the callback on the first frame in which the Animation is no longer
			// playing.
			this.animationComp.Play(this.FadeInAnim.name);
			this.animEndedCallback = _callback;
		}

		public override void FadeOut(Action _callback)
		{
			this.animationComp.Play(this.FadeOutAnim.name);
			this.animEndedCallback = _callback;
		}

		public override SerializableData Serialize()
		{
			// No data is saved here; Start restores the selection from GameContext state instead.
			return new SerializableData();
		}

		public override void Deserialize(SerializableData _data)
		{
		}
		
		public void SendSelectedToServer()
		{
			// Clears the flag first, so OnDestroy does not treat a call as still pending.
			this.invokeQueued = false;
			
			SetSelectedMissionCommand ssmc = new SetSelectedMissionCommand(LocalDataManager.Instance.GetUserId());
			MissionConfig conf = this.missions[this.selectedMissionIdx];
			// If the entry is null, the command is queued without a mission set on it; it is
			// queued with no response callback either way.
			if (conf != null)
			{
				ssmc.SetSelectedMission(conf.id, this.selectedCategory);
			}
			
			ServerQueue.Instance.QueueCommand(ssmc, null);
		}
	}
}
