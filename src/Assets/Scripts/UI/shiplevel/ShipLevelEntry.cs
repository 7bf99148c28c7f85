/*
 * One upgrade row on the ship level screen. It shows an icon, a name, a page number, ten level
 * pips, a countdown while an upgrade runs, and upgrade or fast-forward buttons. Clicks on those
 * buttons and on the row's own Button are re-raised as events carrying this entry. SetState must
 * come before SetLevel, because SetLevel reads the stored state.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

namespace aldetor.ui.shiplevel
{
	public class ShipLevelEntry : MonoBehaviour
	{
		public ShipLevelType Type;
		public ShipLevelUpgradeButtons UpgradeButtons;
		public Text UpgradeTimer;


		public Text Name;
		public Text LevelNumber;

		public Image Icon;
		public LevelPoint[] points;
		public GameObject MaxedTransform;
		public GameObject UpgradeBackground;

		public string DescriptionText;



		public enum State 
		{
			Default,
			Locked,
			Upgrading,
			Maxed
		}
		private State state;
		private bool upgradeInProgress;
		private int completionTime;

		public event Action<ShipLevelEntry> UpgradeButtonClicked;
		public event Action<ShipLevelEntry> FastForwardButtonClicked;
		public event Action<ShipLevelEntry> InfoButtonClicked;

		private QueuedAnimation queuedAnims = new QueuedAnimation();

		private void Start()
		{
			var btn = GetComponent<Button>();
			if(btn)
			{
				btn.onClick.AddListener(onInfoButtonClicked);
			}
			UpgradeButtons.UpgradeButtonClicked += onUpgradeButtonClicked;
			UpgradeButtons.FastForwardButtonClicked += onFastForwardButtonClicked;
		}

		private void onUpgradeButtonClicked()
		{
			if(UpgradeButtonClicked != null)
			{
				UpgradeButtonClicked(this);
			}
		}

		private void onFastForwardButtonClicked()
		{
			if(FastForwardButtonClicked != null)
			{
				FastForwardButtonClicked(this);
			}
		}

		public void SetLevelType(ShipLevelConfig _config)
		{
			Icon.sprite = _config.Icon;
			Name.text = _config.Name;
			Type = _config.Type;
		}

		public void SetState(State _state)
		{
			state = _state;


			UpgradeTimer.gameObject.SetActive(_state == State.Upgrading);

			UpgradeButtons.gameObject.SetActive(_state != State.Maxed);
			MaxedTransform.gameObject.SetActive(_state == State.Maxed);
			UpgradeBackground.SetActive(state == State.Upgrading);
		}

		private void onInfoButtonClicked()
		{
			if(InfoButtonClicked != null)
			{
				InfoButtonClicked(this);
			}
		}

		private void Update()
		{
			queuedAnims.Update(Time.deltaTime);

			if(upgradeInProgress)
			{
				// Counts down to completionTime on the same clock as GameUtil.UnixTime, rounding
				// the remaining seconds up.
				UpgradeTimer.text = GameUtil.SecondsToText(Mathf.CeilToInt(completionTime - GameUtil.UnixTime()));
			}
		}

		public void SetLevel(int _level)
		{
			if(state == State.Upgrading)
			{
				// While upgrading, the level being built is shown, so its pip can blink.
				_level++;
			}

			if(_level > 0)
			{
				//these pointssss represent only 10 entries
				int page = Mathf.CeilToInt(_level / 10f);
				// Example: level 13 gives page 2 and realLevel 3, so pips 0 and 1 are On, pip 2 is
				// On or Blink, and the rest are Off; level 10 stays on page 1 with all ten pips
				// lit.
				LevelNumber.text = page.ToString();
				int realLevel = _level - ((page -1) * 10);

				for(int i = 0; i < points.Length; i++)
				{
					if(i < realLevel - 1) points[i].SetState(LevelPoint.State.On);
					if(i == realLevel - 1)
					{
						if(state == State.Upgrading)
						{
							points[i].SetState(LevelPoint.State.Blink);
						}
						else
						{
							points[i].SetState(LevelPoint.State.On);
						}
					}
					if(i > realLevel -1) points[i].SetState(LevelPoint.State.Off);
				}
			}
			else
			{
				// Zero or less shows a dash and no lit pips.
				LevelNumber.text = "-";
				for(int i = 0; i < points.Length; i++)
				{
					points[i].SetState(LevelPoint.State.Off);
				}
				if(state == State.Upgrading)
				{
					points[0].SetState(LevelPoint.State.Blink);
				}
			}
		}

		public void SetUpgrade(int _completionTime)
		{
			upgradeInProgress = true;
			completionTime = _completionTime;

			// Sets the timer text at once rather than waiting for the next Update.
			UpgradeTimer.text = GameUtil.SecondsToText(_completionTime - GameUtil.UnixTime());
		}


	}
}
