/*
 * Fills the post-mission results screen from a LevelEndScreenData and plays its tallies in order.
 * Init first places half-transparent quest reward icons. It then queues on one QueuedAnimation the
 * score count-up, the star-to-currency count-up with an optional doubling, and the enemy
 * percentage and beacon bars. For each quest it queues either a fade-out of its icon or a
 * bounce-in of a fresh icon plus its reward via doReward. Update advances that queue each frame,
 * and the callbacks share currentScore and currentCurrency so later count-ups start from the
 * totals earlier ones left. The continue button fades to black and loads the Hangar scene.
 */
using UnityEngine;
using System.Collections.Generic;
using aldetor.balancing;
using UnityEngine.UI;
using System;
using UnityEngine.SceneManagement;
using aldetor.util;

namespace aldetor.ui {
	public class LevelEndScreen : IScreen {
		/// <summary>
		/// Result of one quest: the reward to show and whether it was earned.
		/// </summary>
		public class LevelEndScreenQuestData {
			public RewardEntry reward;
			public bool succeeded;
		}

		/// <summary>
		/// Input Init expects; anything else passed to Init leaves the screen at the defaults set
		/// in Start.
		/// </summary>
		public class LevelEndScreenData {
			public bool Succeeded;
			public PointsManager pointsManager;
			public MissionConfig missionConfig;
			public MissionCategory category;
			public MissionMetaInformation missionMeta;
			public Dictionary<MissionQuestType, LevelEndScreenQuestData> quests = new Dictionary<MissionQuestType, LevelEndScreenQuestData>();

			/// <summary>
			/// Dictionary.Add throws ArgumentException if the same quest type is set twice, so each
			/// type can be registered only once per data object.
			/// </summary>
			public void SetQuest(MissionQuestType _type, RewardEntry _reward, bool _succeeded)
			{
				quests.Add(_type, new LevelEndScreenQuestData() {reward = _reward, succeeded = _succeeded});
			}
		}

		[Header("Texts")]
		public GameObject SectorCleared;
		public GameObject SectorFailed;

		[Header("Buttons")]
		public Button ContinueButton;

		[Header("Score")]
		public LocalizedText Score;

		[Header("Rewards")]
		public Transform Enemy60Reward;
		public Transform Enemy100Reward;
		public LocalizedText DestroyedEnemies;
		public ProgressBar EnemyProgress;
		public Transform BeaconReward;
		public LocalizedText DestryoedBeacons;
		public ProgressBar BeaconProgress;
		public Transform NoDamageReward;
		public GameObject DamageTakenText;
		public GameObject NoDamageTakenText;

		public LocalizedText Currency;
		public CanvasGroup CreditDoublerIcon;

		/// <summary>
		/// Placeholder icons created by Init at half alpha; failed quests fade these to zero, while
		/// succeeded quests leave them and add a second icon under the same parent.
		/// </summary>
		IconWithCount rewardEnemy60;
		IconWithCount rewardEnemy100;
		IconWithCount rewardBeacon;
		IconWithCount rewardNoDamage;

		/// <summary>
		/// Running totals shown by the Currency and Score texts; callbacks read them when they run,
		/// not when queued, so each count-up continues from the value the previous one left.
		/// </summary>
		int currentCurrency;
		int currentScore;

        private QueuedAnimation animations = new QueuedAnimation();

		/// <summary>
		/// Resets every display to zero; the queued animations, advanced in Update, later overwrite
		/// these values.
		/// </summary>
		void Start () 
		{
			ContinueButton.onClick.AddListener(onContinueButton);
			Score.SetText(0);
			Currency.SetText(0);
			DestroyedEnemies.SetText("0");
			EnemyProgress.Progress = 0;
			BeaconProgress.Progress = 0;
			DamageTakenText.SetActive(false);
			NoDamageTakenText.SetActive(false);
		}

		void onContinueButton() {

			// The scene load starts only after the 0.5 second fade has finished.
			LoadingCanvas.Instance.FadeToBlack(0.5f, ()=> {
				SceneManager.LoadSceneAsync("Hangar");
			});
		}

		/// <summary>
		/// Creates the reward's icon under the given slot at half alpha; SetParent with
		/// worldPositionStays false keeps the icon's local layout.
		/// </summary>
		public IconWithCount setupReward(RewardEntry _reward, Transform _transfrom) {
			IconWithCount icon = RewardManager.Instance.InstantiateRewardIcon(_reward);
			icon.transform.SetParent(_transfrom, false);
			icon.Alpha = 0.5f;
			return icon;
		}

		static Action qa;

		/// <summary>
		/// Queues a count-up for currency or points rewards; any other reward type queues nothing.
		/// </summary>
		void doReward(RewardEntry _entry) {
			if (_entry.Type == RewardType.Currency)
			{
				animations.QueueAnim(currentCurrency,  currentCurrency + _entry.Amount, 0.2f, SplineEasing.Linear, (float val, bool ended)=> {
					Currency.SetText(Mathf.CeilToInt(currentCurrency + val));
					if (ended)
					{
						currentCurrency += Mathf.CeilToInt(val);
					}
				});
			}

			// Animates only the added amount from 0 and adds it to currentScore for display, e.g.
			// currentScore 1200 with a 300 point reward shows 1200 rising to 1500, and on the
			// final frame currentScore becomes 1500.
			if (_entry.Type == RewardType.Points)
			{
				animations.QueueAnim(0,  _entry.Amount, 0.2f, SplineEasing.Linear, (float val, bool ended)=> {
					Score.SetText(Mathf.CeilToInt(currentScore + val));
					if (ended)
					{
						currentScore += Mathf.CeilToInt(val);
					}
				});
			}
		}

		/// <summary>
		/// Builds the whole result sequence at once; nothing plays until Update advances the queue.
		/// </summary>
		public override void Init(object _data) {
			
			LevelEndScreenData data = _data as LevelEndScreenData;

			if (data != null) {
				Debug.Log("destroyed enemies "+data.pointsManager.DestroyedEnemies);
				SectorCleared.SetActive(data.Succeeded);
				SectorFailed.SetActive(!data.Succeeded);

				if (data.quests.ContainsKey(MissionQuestType.Enemies_60_percent)) {
					rewardEnemy60 = setupReward(data.quests[MissionQuestType.Enemies_60_percent].reward, Enemy60Reward);
				}

				if (data.quests.ContainsKey(MissionQuestType.Enemies_100_percent)) {
					rewardEnemy100 = setupReward(data.quests[MissionQuestType.Enemies_100_percent].reward, Enemy100Reward);
				}

				if (data.quests.ContainsKey(MissionQuestType.Destroyed_All_Beacons)) {
					rewardBeacon = setupReward(data.quests[MissionQuestType.Destroyed_All_Beacons].reward, BeaconReward);
				}

				if (data.quests.ContainsKey(MissionQuestType.No_Damage)) {
					rewardNoDamage = setupReward(data.quests[MissionQuestType.No_Damage].reward, NoDamageReward);
				}

				// Starts the beacon counter at 0 of the total before its count-up runs.
				DestryoedBeacons.SetText(0, data.missionMeta.BeaconCount);

                // The score count-up takes 0.0002 s per point, capped at 2 s: 5000 points take 1
                // s, and 10000 or more take 2 s.
                float duration = Mathf.Min(2f, data.pointsManager.Points* 0.0002f);

				animations.QueueAnim(0,  data.pointsManager.Points, duration, SplineEasing.Linear, (float val, bool _)=> {
					Score.SetText(Mathf.CeilToInt(val));
					currentScore = Mathf.CeilToInt(val);
				});

				// Stars become the currency total first; the doubler step below continues from
				// that value.
				animations.QueueAnim(0,  data.pointsManager.Stars, 0.5f, SplineEasing.Linear, (float val, bool _)=> {
					Currency.SetText(Mathf.CeilToInt(val));
					currentCurrency = Mathf.CeilToInt(val);
				});

				if (ModifierManager.Instance.HasCreditDoubler)
				{
					// The icon starts invisible and bounces in, shrinking from scale 2 to 1 as
					// alpha rises to 1.
					CanvasGroup animObj = CreditDoublerIcon;
					animObj.alpha = 0;
					animations.QueueAnim(0, 1, 0.4f, SplineEasing.BounceOut, (float val, bool _)=> {
						animObj.alpha = val;
						animObj.transform.localScale = new Vector3(2-val, 2-val, 1);
					});

					// Counts currency from Stars up to double Stars, e.g. 40 to 80.
					animations.QueueAnim(data.pointsManager.Stars,  2*data.pointsManager.Stars, 0.5f, SplineEasing.Linear, (float val, bool _)=> {
						Currency.SetText(Mathf.CeilToInt(val));
						currentCurrency = Mathf.CeilToInt(val);
					});
				}
				else
				{
					CreditDoublerIcon.alpha = 0;
				}


				// Fraction of enemies destroyed, cast to float before dividing; 45 of 60 gives
				// 0.75, shown as 75 with the bar three quarters full.
				float destroyedPercent = (float)data.pointsManager.DestroyedEnemies / data.missionMeta.EnemyCount;
				animations.QueueAnim(0, destroyedPercent, 0.5f, SplineEasing.Linear, (float val, bool _) => {
					DestroyedEnemies.SetText( Mathf.FloorToInt(val * 100).ToString());
					EnemyProgress.Progress = val;
				});

				if (data.quests.ContainsKey(MissionQuestType.Enemies_60_percent))
				{
					LevelEndScreenQuestData q = data.quests[MissionQuestType.Enemies_60_percent];
					// A failed quest fades its half-alpha placeholder from 0.5 to 0. A succeeded
					// one bounces in a new icon and then queues its reward count-up, so the reward
					// plays after the icon appears.
					if (!q.succeeded) {
						animations.QueueAnim(0.5f, 0, 0.2f, SplineEasing.Linear, (float val, bool _) => {
							rewardEnemy60.Alpha = val;
						});
					}
					else {
						IconWithCount animObj = setupReward(q.reward, Enemy60Reward);
						animObj.Alpha = 0;
						animations.QueueAnim(0, 1, 0.4f, SplineEasing.BounceOut, (float val, bool _)=> {
							animObj.Alpha = val;
							animObj.transform.localScale = new Vector3(2-val, 2-val, 1);
						});

						doReward(q.reward);
					}
				}

				if (data.quests.ContainsKey(MissionQuestType.Enemies_100_percent))
				{
					LevelEndScreenQuestData q = data.quests[MissionQuestType.Enemies_100_percent];
					if (!q.succeeded) {

						animations.QueueAnim(0.5f, 0, 0.2f, SplineEasing.Linear, (float val, bool _) => {
							rewardEnemy100.Alpha = val;
						});
					}
					else {
						IconWithCount animObj = setupReward(q.reward, Enemy100Reward);
						animObj.Alpha = 0;
						animations.QueueAnim(0, 1, 0.4f, SplineEasing.BounceOut, (float val, bool _)=> {
							animObj.Alpha = val;
							animObj.transform.localScale = new Vector3(2-val, 2-val, 1);
						});

						doReward(q.reward);
					}
				}


				// Beacon count-up; the progress bar is only set when the mission has beacons,
				// which avoids dividing by zero.
				animations.QueueAnim(0,  data.pointsManager.DestroyedBeacons, 0.5f, SplineEasing.Linear, (float val, bool _) => {
					DestryoedBeacons.SetText(Mathf.CeilToInt(val), data.missionMeta.BeaconCount);
					if (data.missionMeta.BeaconCount > 0) {
						BeaconProgress.Progress = val / data.missionMeta.BeaconCount;
					}

				});

				if (data.quests.ContainsKey(MissionQuestType.Destroyed_All_Beacons))
				{
					LevelEndScreenQuestData q = data.quests[MissionQuestType.Destroyed_All_Beacons];
					if (!q.succeeded) {
						animations.QueueAnim(0.5f, 0, 0.2f, SplineEasing.Linear, (float val, bool _) => {
							rewardBeacon.Alpha = val;
						});
					}
					else {
						IconWithCount animObj = setupReward(q.reward, BeaconReward);
						animObj.Alpha = 0;
						animations.QueueAnim(0, 1, 0.4f, SplineEasing.BounceOut, (float val, bool _)=> {
							animObj.Alpha = val;
							animObj.transform.localScale = new Vector3(2-val, 2-val, 1);
						});

						doReward(q.reward);
					}
				}

				if (data.quests.ContainsKey(MissionQuestType.No_Damage))
				{
					LevelEndScreenQuestData q = data.quests[MissionQuestType.No_Damage];
					if (q.succeeded) {
						// The result text appears after a 0.1 s pause in the queue, before the
						// icon animation.
						animations.Wait(0.1f, ()=> {
							NoDamageTakenText.SetActive(true);
						});

						IconWithCount animObj = setupReward(q.reward, NoDamageReward);
						animObj.Alpha = 0;
						animations.QueueAnim(0, 1, 0.4f, SplineEasing.BounceOut, (float val, bool _)=> {
							animObj.Alpha = val;
							animObj.transform.localScale = new Vector3(2-val, 2-val, 1);
						});

						doReward(q.reward);
					}
					else {
						animations.Wait(0.1f, ()=> {
							DamageTakenText.SetActive(true);
						});
						animations.QueueAnim(0.5f, 0, 0.2f, SplineEasing.Linear, (float val, bool _) => {
							rewardNoDamage.Alpha = val;
						});
					}
				}
			}
		}

		void Update () 
		{
			// The only driver of the queued animations; without it the screen stays at its Start
			// values.
			animations.Update(Time.deltaTime);
		}

		public override void Show() {
		
		}
		/// <summary>
		/// No fade: callbacks run immediately. Serialization stores nothing, so the screen keeps no
		/// state that can be restored.
		/// </summary>
		public override void FadeIn(System.Action _callback) {
			_callback();
		}
		public override void FadeOut(System.Action _callback) {
			_callback();
		}

		public override SerializableData Serialize() {
			return new SerializableData();
		}
		public override void Deserialize(SerializableData _data) {
			
		}
	}

}
