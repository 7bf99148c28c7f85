/*
 * One row of the ability screen for a ship's consumable ability. It shows the icon, texts and item
 * cost, a stage number with level points, and a countdown while an upgrade runs. Clicks on its
 * upgrade, fast-forward and buy buttons are re-raised as events carrying the ship and ability
 * stored by SetAbility. SetState has to come before SetLevel and SetAbility, because SetLevel
 * reads the upgrade flag and SetAbility reads the state. SetUpgrade starts the countdown, which
 * Update drives until it raises UpgradeFinshed.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using aldetor.ui.shiplevel;


namespace aldetor.ui.ability
{
    public class AbilityLevelEntry : MonoBehaviour
    {
        public Transform AbilityIconTransform;
        public Text AbilityName;
        public Text AbilityDescription;
        public Text UpgradeDescription;
        public Text ItemCost;
        public Text LevelNumber;
        public LevelPoint[] points;
        public ShipLevelUpgradeButtons UpgradeButtons;
        public GameObject MaxedTransform;
        public Text UpgradeTimer;
        public Button BuyItemButton;
        public GameObject BuyItemCreditIcon;
        public GameObject UpgradeBackground;

        private State state;
        private bool upgradeInProgress = false;
        /// <summary>
        /// Completion timestamp on the same clock as GameUtil.UnixTime; Update compares the two
        /// every frame while an upgrade runs.
        /// </summary>
        private int completionTime = 0;

        private ShipConfig shipConfig;
        private ConsumableAbilityConfig abilityConfig;

        public enum State
        {
            Default = 0,
            Locked = 1,
            Maxed = 3
        }

        public event Action<ShipConfig, ConsumableAbilityConfig> UpgradeButtonClicked;
        public event Action<ShipConfig, ConsumableAbilityConfig> FastForwardButtonClicked;
        public event Action<ShipConfig, ConsumableAbilityConfig> BuyItemButtonClicked;
        public event Action UpgradeFinshed;

        /// <summary>
        /// Subscribes in Awake and unsubscribes in OnDestroy, so the child buttons keep no handlers
        /// pointing at a destroyed entry.
        /// </summary>
        void Awake()
        {
            UpgradeButtons.UpgradeButtonClicked += onUpgradeButtonClicked;
            UpgradeButtons.FastForwardButtonClicked += onFastForwardButtonclicked;
            BuyItemButton.onClick.AddListener(OnBuyItemButtonClicked);
        }

        void OnBuyItemButtonClicked()
        {
            if (BuyItemButtonClicked != null)
            {
                BuyItemButtonClicked(shipConfig, abilityConfig);
            }
        }

        void OnDestroy()
        {
            UpgradeButtons.UpgradeButtonClicked -= onUpgradeButtonClicked;
            UpgradeButtons.FastForwardButtonClicked -= onFastForwardButtonclicked;
            BuyItemButton.onClick.RemoveListener(OnBuyItemButtonClicked);
        }

        private void onFastForwardButtonclicked()
        {
            if (FastForwardButtonClicked != null)
            {
                FastForwardButtonClicked(shipConfig, abilityConfig);
            }
        }

        private void onUpgradeButtonClicked()
        {
            if (UpgradeButtonClicked != null)
            {
                UpgradeButtonClicked(shipConfig, abilityConfig);
            }
        }

        public void SetAbility(ConsumableAbilityConfig _abilityConfig, ShipConfig _ship)
        {
            shipConfig = _ship;
            abilityConfig = _abilityConfig;

            // Destroys any icon left by an earlier SetAbility before instantiating the ability's
            // menu image, so repeated calls do not stack icons. Destroy takes effect at the end of
            // the frame.
            for (int i = AbilityIconTransform.childCount - 1; i >= 0; --i)
            {
                Destroy(AbilityIconTransform.GetChild(i).gameObject);
            }
            GameObject obj = (GameObject)GameObject.Instantiate(_abilityConfig.MenuImage.gameObject, Vector3.zero, Quaternion.identity);
            obj.transform.SetParent(AbilityIconTransform, false);

            // The menu image prefab must carry an IconWithCount, because its count is set
            // unconditionally below.
            IconWithCount icon = obj.GetComponent<IconWithCount>();

            AbilityName.text = _abilityConfig.Name;
            AbilityDescription.text = _abilityConfig.Description;
            UpgradeDescription.text = _abilityConfig.UpgradeDescription;
            // A locked ability shows a count of zero whatever the inventory holds, which is why
            // the state must already be set.
            if (state == State.Locked)
            {
                icon.SetCount(0);
            }
            else
            {
                icon.SetCount(InventoryManager.Instance.GetAbilityCount(_abilityConfig.id));
            }

            ItemCost.text = abilityConfig.GetItemCost().ToString();
        }

        /// <summary>
        /// Locked keeps the upgrade buttons but disables buying and hides the cost and the credit
        /// icon. Maxed swaps the upgrade buttons for the maxed marker. The timer and the upgrade
        /// background follow the upgrade flag alone.
        /// </summary>
        public void SetState(State _state, bool _upgrading)
        {
            state = _state;
            upgradeInProgress = _upgrading;
            UpgradeTimer.gameObject.SetActive(upgradeInProgress);
            UpgradeButtons.gameObject.SetActive(_state != State.Maxed);
            MaxedTransform.gameObject.SetActive(_state == State.Maxed);
            BuyItemButton.interactable = _state != State.Locked;
            ItemCost.gameObject.SetActive(_state != State.Locked);
            BuyItemCreditIcon.gameObject.SetActive(_state != State.Locked);
            UpgradeBackground.SetActive(upgradeInProgress);
        }

        /// <summary>
        /// Levels are grouped in stages of ten: the stage is ceil(level / 10), and realLevel is the
        /// position inside the stage, from 1 to 10. For example, level 23 gives stage 3 and
        /// realLevel 3, so points 0 and 1 are On and point 2 is On, or Blink while upgrading. Level
        /// 20 gives stage 2 and realLevel 10.
        /// </summary>
        public void SetLevel(int _level)
        {
            if (upgradeInProgress)
            {
                // While upgrading, the level being reached is shown, so its point is the one that
                // blinks; an upgrade from 22 displays 23.
                _level++;
            }

            if (_level > 0)
            {
                int stage = Mathf.CeilToInt(_level / 10.0f);
                LevelNumber.text = stage.ToString();

                // realLevel is at most 10, so any points past index 9 fall into the Off case.
                int realLevel = _level - (stage - 1) * 10;
                for (int i = 0; i < points.Length; ++i)
                {
                    if (i < realLevel - 1)
                    {
                        points[i].SetState(LevelPoint.State.On);
                    }

                    if (i == realLevel - 1)
                    {
                        if (upgradeInProgress)
                        {
                            points[i].SetState(LevelPoint.State.Blink);
                        }
                        else
                        {
                            points[i].SetState(LevelPoint.State.On);
                        }
                    }

                    if (i > realLevel - 1)
                    {
                        points[i].SetState(LevelPoint.State.Off);
                    }
                }
            }
            else
            {
                // With no level reached, a dash replaces the stage number and every point is
                // turned off before the optional blink.
                LevelNumber.text = "-";

                for (int i = 0; i < points.Length; ++i)
                {
                    points[i].SetState(LevelPoint.State.Off);
                }

                if (upgradeInProgress)
                {
                    points[0].SetState(LevelPoint.State.Blink);
                }
            }
        }

        void Update()
        {
            if (upgradeInProgress)
            {
                // The remaining time is rounded up to whole units. The fast-forward price is
                // re-read every frame, so the button follows the manager's current cost.
                UpgradeTimer.text = GameUtil.SecondsToText(Mathf.CeilToInt(completionTime - GameUtil.UnixTime()));
                UpgradeButtons.UpdateCost(HangarManager.Instance.GetAbilityFastForwardCost(shipConfig.id, abilityConfig.id));

                // Clearing the flag makes the event fire once. The timer object and the background
                // stay visible until the owner calls SetState again; AbilityScreen does this by
                // rebuilding every row.
                if (completionTime <= GameUtil.UnixTime())
                {
                    upgradeInProgress = false;
                    if (UpgradeFinshed != null)
                    {
                        UpgradeFinshed();
                    }
                }
            }
        }

        /// <summary>
        /// Only the flag, the timestamp and the timer text change here; whether the timer is
        /// visible still comes from SetState.
        /// </summary>
        public void SetUpgrade(int _completionTime)
        {
            upgradeInProgress = true;
            completionTime = _completionTime;
            UpgradeTimer.text = GameUtil.SecondsToText(_completionTime - GameUtil.UnixTime());
        }
    }
}
