/*
 * Reveals objects on a timer after something enters the trigger. OnEnable hides every configured
 * object and resets the clock. After entry, each object is switched on once the game-scaled
 * elapsed time reaches its delay, and every IActivatable inside it is activated.
 */
using UnityEngine;
using System.Collections.Generic;

namespace aldetor
{
    [System.Serializable]
    public class FSMTriggerConfig
    {
        public GameObject obj;
        public float delay;
        /// <summary>
        /// A runtime-only flag so each entry fires once per enable; Unity does not serialize it.
        /// </summary>
        [System.NonSerializedAttribute]
        public bool activated = false;
    }

	public class ActivatableTrigger : BaseTrigger {

        public List<FSMTriggerConfig> Config;
        float elapsedTime = 0;
        bool activated = false;


        void OnEnable()
        {
            elapsedTime = 0;
            for (int i = 0; i < Config.Count; ++i)
            {
                Config[i].obj.SetActive(false);
                Config[i].activated = false;
            }
        }

		// Update is called once per frame
		void Update () {
            if (activated)
            {
                // Elapsed time is multiplied by TimeManager.TimeScale, so a scale of 0 freezes
                // every pending delay.
                elapsedTime += Time.deltaTime * TimeManager.TimeScale;
                for (int i = 0; i < Config.Count; ++i)
                {
                    FSMTriggerConfig cfg = Config[i];
                    if (!cfg.activated && cfg.delay <= elapsedTime)
                    {
                        cfg.activated = true;
                        cfg.obj.SetActive(true);
                        IActivatable [] toActivate = cfg.obj.GetComponentsInChildren<IActivatable>();
                        for (int j = 0; j < toActivate.Length; ++j)
                        {
                            toActivate[j].Activate();
                        }
                    }
                }
            }
		}

        void OnTriggerEnter(Collider collider)
        {
            activated = true;
        }
	}
}
