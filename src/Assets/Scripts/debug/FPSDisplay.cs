/*
 * Debug frame counter that deactivates itself in Awake unless cheats are allowed. Otherwise it
 * shows how many frames ran in each window of just over one second.
 */
using UnityEngine;
using UnityEngine.UI;
using aldetor;
using aldetor.ui;

namespace aldetor.debug
{
    public class FPSDisplay : MonoBehaviour
    {
        private int frames;
        private float time;
        private Text textLbl;

        private void Awake()
        {
            if (!ClientInfoManager.Instance.CheatsAllowed)
            {
                gameObject.SetActive(false);
            }
        }

        // Use this for initialization
        void Start()
        {
            frames = 0;
            time = 0.0f;
            textLbl = GetComponent<Text>();
        }

        // Update is called once per frame
        void Update()
        {
            frames++;
            time += Time.deltaTime;

            // The label updates once accumulated unscaled time passes one second, and shows the
            // frame count for that window.
            if (time > 1.0f)
            {
                textLbl.text = "FPS: " + frames;
                // Subtracting instead of zeroing carries the excess forward. For example, 1.02
                // leaves 0.02 toward the next window.
                time -= 1.0f;
                frames = 0;
            }
        }
    }
}
