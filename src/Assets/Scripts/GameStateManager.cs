/*
 * A persistent scene object that holds a loose key-value store of game state. When the first
 * instance wakes, it also sets the static touch control mode from a locally stored preference.
 */
using System.Collections.Generic;
using UnityEngine;

namespace aldetor
{
    public class GameStateManager : MonoBehaviour
    {
        public static GameStateManager Instance;

        public static TouchControllMode touchControllMode = TouchControllMode.Free;

        private Dictionary<string, object> data = new Dictionary<string, object>();

        void Awake()
        {
            // Any later copy, such as one placed in another loaded scene, destroys its whole
            // GameObject, so only the first instance stays reachable through Instance.
            if (Instance != null)
            {
                Debug.Log("Destroying duplicate instance");
                Destroy(this.gameObject);
            }
            else
            {
                DontDestroyOnLoad(this.gameObject);
                Instance = this;

                if (LocalDataManager.Instance.UseFreeControlMode())
                {
                    touchControllMode = TouchControllMode.Free;
                }
                else
                {
                    touchControllMode = TouchControllMode.Follow;
                }
            }
        }

        void Start()
        {
        }

        public void Set(string key, object val)
        {
            data[key] = val;
        }

        public object Get(string key)
        {
            if (data.ContainsKey(key))
            {
                return data[key];
            }

            return null;
        }

        public string GetString(string key, string defaultValue)
        {
            // Returns defaultValue for a missing key, a stored null, or a value of any non-string
            // type.
            var val = Get(key) as string;
            if (val == null)
            {
                return defaultValue;
            }
            return val;
        }

        public int GetInt(string key, int defaultValue)
        {
            var val = Get(key);
            // The type check is exact, so a stored long, short or boxed float also falls back to
            // defaultValue.
            if (val == null || val.GetType() != typeof(int))
            {
                return defaultValue;
            }
            return (int)val;
        }

        void Update()
        {
        }
    }
}
