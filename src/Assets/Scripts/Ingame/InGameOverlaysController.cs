/*
 * Scene-level singleton that owns the overlay layers for missile targets, powerup indicators,
 * damage numbers and health bars. Instance is set in Awake and cleared in OnDestroy, so it is null
 * outside this object's lifetime. The powerup layer starts invisible, and its CanvasGroup alpha is
 * animated by FadeTo and advanced in Update. Powerup indicators and damage texts are instantiated
 * from prefabs under their layers. Health bars are only reparented into their layer.
 */
using UnityEngine;
using System.Collections.Generic;
using aldetor.util;

namespace aldetor
{
    public class InGameOverlaysController: MonoBehaviour
    {
        private static InGameOverlaysController instance;

        [Header("Missiles")]
        public Transform MissileTargetLayer;
        public GameObject MissileTargetPrefab;
        /// <summary>
        /// Keyed by a selector's TargetId; entries are removed when that selector reports it was
        /// destroyed.
        /// </summary>
        private Dictionary<int, bool> targets = new Dictionary<int, bool>();

        [Header("Powerups")]
        public Transform PowerupIndicatorLayer;
        public GameObject PowerupIndicatorPrefab;
        private CanvasGroup powerupCanvasGroup;

        [Header("DamageText")]
        public Transform DamageTextLayer;
        public GameObject DamageTextPrefab;

        [Header("HealthBars")]
        public Transform HealthBarsLayer;

        public static InGameOverlaysController Instance {get {return instance;}}



        private aldetor.util.ValueEasing fadeEasing;
        void Awake()
        {
            instance = this;
            powerupCanvasGroup = PowerupIndicatorLayer.gameObject.GetComponent<CanvasGroup>();
            // Hidden until FadeTo fades the powerup layer in.
            powerupCanvasGroup.alpha = 0f;
        }

		void OnDestroy()
		{
			instance = null;
		}

        
        private void onMissileSelectorDestroyed(EnemySelector _enemySelector)
        {
            // Unsubscribes first so the handler runs at most once per selector.
            _enemySelector.Destroyed -= onMissileSelectorDestroyed;

            targets.Remove(_enemySelector.TargetId);
        }

        public void AttachPowerupIndicatorToEnemy(Enemy _enemy)
        {
            GameObject go = (GameObject)Instantiate(PowerupIndicatorPrefab, Vector3.zero, Quaternion.identity);
            go.transform.SetParent(PowerupIndicatorLayer,false);
            EnemySelector selector = go.GetComponent<EnemySelector>();
            selector.SetTarget(_enemy);
        }


        public void FadeTo(float _val, float _time, aldetor.util.SplineEasing _easing)
        {
            // Starts from the current alpha, so a new fade continues an interrupted one. For
            // example, alpha 0.3 to 1 over 0.2 seconds.
            fadeEasing = new aldetor.util.ValueEasing(powerupCanvasGroup.alpha, _val, _time, _easing);
        }

        public void SpawnDamageTxt(GameObject _obj, float _damage)
        {
            GameObject go = (GameObject)Instantiate(DamageTextPrefab, Vector3.zero, Quaternion.identity);
            go.transform.SetParent(DamageTextLayer,false);
            DamageText dt = go.GetComponent<DamageText>();
            dt.SetDamage(_damage);
            // Placed in screen space from the main camera after parenting, so the text appears
            // over the object's current world position.
            go.transform.position = Camera.main.WorldToScreenPoint(_obj.transform.position);
        }

        public void AttachToHealthBarLayer(Transform _transform)
        {
            // worldPositionStays true keeps the bar where it already is in the world.
            _transform.SetParent(HealthBarsLayer,true);
        }

        // Update is called once per frame
        void Update()
        {
            if (fadeEasing != null)
            {
                fadeEasing.Increase(Time.deltaTime);
                powerupCanvasGroup.alpha = fadeEasing.Current;
                if (fadeEasing.EndReached)
                {
                    fadeEasing = null;
                }
            }
        }


    }
}
