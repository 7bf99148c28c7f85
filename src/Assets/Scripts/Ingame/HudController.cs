/*
 * Coordinates the in-game HUD: pausing, tactic-mode visuals and two timed fades. Start gathers the
 * parallax materials, environment objects, touch controller and time manager, creates the
 * wave-result panel and registers the back button, which OnDestroy unregisters. Pause requests
 * come from the pause button, the back button or the application being paused; they open the pause
 * overlay and slow time until its continue callback resumes. Update advances a parallax fader
 * easing and a black-panel easing, and the black panel can run a one-shot callback when it
 * finishes. FadeInAbilities and FadeOutAbilities switch tactic mode on and off for the HUD
 * widgets, highlights, overlays and the player's ITacticModeAware components.
 */
using UnityEngine;
using UnityEngine.UI;
using aldetor.ui;
using aldetor.ui.settings;

namespace aldetor
{
    public class HudController: MonoBehaviour
    {
        public aldetor.ui.PauseButton pauseButton;
        public IScreen PauseMenu;
        private bool pauseMode = false;
        /// <summary>
        /// Pause requests are ignored until EnablePause has been called.
        /// </summary>
        private bool pauseEnabled = false;
        public EnemyWaveResultController EnemyWaveResult;
        private EnemyWaveResultController enemyWaveResult;
        public AbilityGroup abilityGroup;
        public aldetor.ui.ShipStats shipStats;
        public HudDamageIndicator DamageIndicator;

        public aldetor.ui.TimeshiftStats TimeShiftStats;

        public Text DebugText;
        private TimeManager timeManager;
        private System.Collections.Generic.List<Material> parallaxMaterials = new System.Collections.Generic.List<Material>();
        private aldetor.util.ValueEasing parallaxMaterialEasing;
        /// <summary>
        /// Last applied fader value; each new parallax easing starts from it, so reversing a fade
        /// midway continues from the current value instead of jumping.
        /// </summary>
        private float parallaxMaterialEasingValue;
        private bool timeShiftMode = false;
        /// <summary>
        /// Environment objects captured once in Start. Objects created later are not highlighted.
        /// </summary>
        private Environment[] environmentObjects;

        public CanvasGroup BlackPanel;
        private aldetor.util.ValueEasing blackPanelEasing;
        private System.Action blackPanelEasingCallback;

        private TouchController touchController;

        #region Blackpanel
        public void EnablePause()
        {
            pauseEnabled = true;
        }

        public void FadeOutBlackPanel()
        {
            BlackPanel.gameObject.SetActive(true);
            // Fades from opaque to transparent over 2 seconds. Update deactivates the panel once
            // it ends.
            blackPanelEasing = new aldetor.util.ValueEasing(1f,0f,2f,util.SplineEasing.Linear);
        }

        public void FadeInBlackPanel(System.Action _callback)
        {
            BlackPanel.gameObject.SetActive(true);
            // Stored for Update, which runs it once after the 2-second fade to opaque ends.
            blackPanelEasingCallback = _callback;
            blackPanelEasing = new aldetor.util.ValueEasing(0f,1f,2f,util.SplineEasing.Linear);
        }

        #endregion
        #region MonoBehaviours

        private void fetchParallaxMaterials()
        {
            var matManager = aldetor.MaterialManager.Instance;
            var parallaxPlanes = GameObject.FindGameObjectsWithTag("ParallaxPlane");
            for(int i = 0;i < parallaxPlanes.Length;++i)
            {
                var renderers = parallaxPlanes[i].GetComponents<MeshRenderer>();
                for (int j = 0; j < renderers.Length; ++j)
                {
                    // Each renderer's shared material is registered with MaterialManager and
                    // replaced by the material it returns. The list is deduplicated so planes
                    // sharing one material still get a single SetFloat per frame in Update.
                    int idx = matManager.RegisterParallaxMaterial(renderers[j].sharedMaterial);
                    var mat = matManager.GetParallaxMaterial(idx);
                    if (parallaxMaterials.Contains(mat) == false)
                    {
                        parallaxMaterials.Add(mat);
                    }

                    renderers[j].sharedMaterial = mat;
                }
            }
        }

        void Start()
        {
            fetchParallaxMaterials();
			environmentObjects = FindObjectsOfType<aldetor.Environment>();
            var mainCanvas = FindObjectOfType<Canvas>();
			pauseButton.Clicked += OnPauseButtonClicked;

            var go = (GameObject)Instantiate(EnemyWaveResult.gameObject, Vector3.zero, Quaternion.identity);
            go.transform.SetParent(mainCanvas.transform, false);
            enemyWaveResult = go.GetComponent<EnemyWaveResultController>();
            // The instance is created under the main canvas and then reparented to this transform,
            // keeping local values.
            enemyWaveResult.transform.SetParent(transform, false);

			this.touchController = GameObject.FindObjectOfType<TouchController>();
            timeManager = FindObjectOfType<TimeManager>();
            ScreenController.Instance.AddBackButtonListener(onBackButton);
        }

        void OnDestroy()
        {
            ScreenController.Instance.RemoveBackButtonListener(onBackButton);
        }


        void onBackButton()
        {
            OnPauseButtonClicked();
        }
        #endregion

        public void SetDebugText(string _text)
        {
            DebugText.text = _text;
        }

		public void OnPauseButtonClicked()
		{
			// pauseMode prevents a second overlay from being pushed while one is open, and
			// pauseEnabled blocks pausing before EnablePause.
			if(pauseMode == false && pauseEnabled)
			{
				pauseMode = true;
                var config = new aldetor.ui.settings.MissionSettingsScreen.Config();
                var missionConfig = MissionManager.Instance.GetMissionConfig(UnityEngine.SceneManagement.SceneManager.GetActiveScene());
                if(missionConfig)
                {
                    // Without a mission config for the active scene, AllowAbort stays at the
                    // Config default.
                    config.AllowAbort = !missionConfig.TutorialMission;//doesn't allow abort on tutorial levels
                }
                
                config.AbortCallback = () =>
                {
                    LevelManager.Instance.AbortMission();
                };

                config.ContinueCallback = () =>
                {
                    // Resumes before popping the overlay, so time and touches are restored while
                    // the menu closes.
                    ResumeFromPause();
                    ScreenController.Instance.PopOverlay();
                };
                timeManager.SetTimeScale(TimeManager.PauseSpeed);
                // Touches stay ignored until ResumeFromPause re-enables them.
                touchController.IgnoreTouches();
                ScreenController.Instance.PushOverlay(PauseMenu,config);
            }
		}
        
		private void ResumeFromPause()
		{
			// Cleared so the next pause request passes the guard in OnPauseButtonClicked.
			pauseMode = false;
            this.touchController.EnableTouches();
            timeManager.SetTimeScale(0.1f, 0.3f);
		}

        private void OnApplicationPause(bool _pause)
        {
			// Only pauses when the app is being suspended and the player is alive; the guards in
			// OnPauseButtonClicked still apply.
			if(_pause && LevelManager.Instance.Player.IsAlive)
			{
				OnPauseButtonClicked();
			}
        }

        public void ShowEnemyWaveResult(string _text)
        {
            enemyWaveResult.Show(_text);
        }

		public void IndicateDamage()
		{
			DamageIndicator.StartFade();
		}

        void Update()
        {
            // Unlike the black panel below, the parallax fade uses deltaTime scaled by
            // TimeManager.UnconstrainedTimeScale.
            float deltaTime = Time.deltaTime * TimeManager.UnconstrainedTimeScale;
            if (parallaxMaterialEasing != null)
            {
                parallaxMaterialEasing.Increase(deltaTime);
                parallaxMaterialEasingValue = parallaxMaterialEasing.Current;

                for (int i = 0; i < parallaxMaterials.Count; ++i)
                {
                    parallaxMaterials[i].SetFloat(ShaderManager.FaderId, parallaxMaterialEasing.Current);
                }

                if (parallaxMaterialEasing.EndReached)
                {
                    parallaxMaterialEasing = null;
                }
            }

            if (blackPanelEasing != null)
            {
                blackPanelEasing.Increase(Time.deltaTime);

                BlackPanel.alpha = blackPanelEasing.Current;
                if (blackPanelEasing.EndReached)
                {
                    // A fade that ended below 0.5 was a fade-out, so the panel is hidden. A
                    // fade-in leaves it active at full alpha.
                    if(blackPanelEasing.Current < 0.5f)
                    {
                        BlackPanel.gameObject.SetActive(false);
					}

                    blackPanelEasing = null;
                    if(blackPanelEasingCallback != null)
                    {
                        // The callback is copied and cleared before it runs, so a callback that
                        // starts another FadeInBlackPanel keeps its new callback.
                        var callback = blackPanelEasingCallback;
                        blackPanelEasingCallback = null;
                        callback();
                    }
                }
            }
        }

		public void SwitchTimeShiftMode(bool _val)
		{
			if(_val)
			{
				for(int i = 0;i < environmentObjects.Length;++i)
				{
						environmentObjects[i].SetHighlight(true,1f);
				}
			}
			else
			{
				for(int i = 0;i < environmentObjects.Length;++i)
				{
					environmentObjects[i].SetHighlight(false,1f);	
				}
			}

			// Remembered so FadeOutAbilities leaves environment highlights on while time shift is
			// active.
			timeShiftMode = _val;
		}

        public void FadeInAbilities()
        {
            // Screenshot mode skips the fader, highlights and overlay fade. The ability widgets
            // and tactic-mode notifications below still run.
            if(CheatSettingsManager.Instance.ScreenshotMode == false)
            {
                parallaxMaterialEasing = new aldetor.util.ValueEasing(parallaxMaterialEasingValue, 1f, 1f, util.EasingEquations.CubicEaseOut);

                for (int i = 0; i < environmentObjects.Length; ++i)
                {
                    environmentObjects[i].SetHighlight(true,1f);
                }

                LevelManager.SetEnemyHighlight(true);
                InGameOverlaysController.Instance.FadeTo(1f, 0.2f, util.SplineEasing.CubicOut);
            }

			abilityGroup.FadeInAbilities();
			shipStats.FadeIn();
			this.pauseButton.FadeIn();

			GameUtil.OnAllComponents<ITacticModeAware>(LevelManager.Instance.Player.gameObject,true,(_obj)=>
			{
				_obj.NotifyTacticMode(true);	
			});
        }

        public void FadeOutAbilities()
        {
            LevelManager.SetEnemyHighlight(false);
            InGameOverlaysController.Instance.FadeTo(0f, 0.5f, util.SplineEasing.CubicOut);
            
			this.pauseButton.FadeOut();
			parallaxMaterialEasing = new aldetor.util.ValueEasing(parallaxMaterialEasingValue,0f,0.5f,util.EasingEquations.CubicEaseOut);

			abilityGroup.FadeOutAbilities();
			shipStats.FadeOut();

			// Highlights are only cleared outside time-shift mode, because
			// SwitchTimeShiftMode(true) keeps them on.
			if(timeShiftMode == false)
			{
				for(int i = 0;i < environmentObjects.Length;++i)
				{
					environmentObjects[i].SetHighlight(false,0.5f);
				}
			}

			GameUtil.OnAllComponents<ITacticModeAware>(LevelManager.Instance.Player.gameObject,true,(_obj)=>
			{
				_obj.NotifyTacticMode(false);	
			});
		}
    }
}
