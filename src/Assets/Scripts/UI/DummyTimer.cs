/*
 * Counts waitTime down to zero each frame and shows it as hh:mm:ss. For example, 3725.4 seconds is
 * 1 hour with 125.4 left, then 2 minutes with 5.4 left, displayed as 01:02:05.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

namespace aldetor
{
    public class DummyTimer : MonoBehaviour
    {

        public float waitTime;
        public Text Text;
        // Use this for initialization
        void Start()
        {

        }

        // Update is called once per frame
        void Update()
        {
            // The clamp holds the display at 00:00:00 instead of going negative.
            waitTime = Mathf.Max(0f, waitTime - Time.deltaTime);
            int hours = Mathf.FloorToInt(waitTime / 3600);
            float remainingSeconds = waitTime - (hours * 60 * 60);
            int minutes = Mathf.FloorToInt(remainingSeconds / 60);
            remainingSeconds -= minutes * 60;

            string hourText = hours.ToString("00");
            string minText = minutes.ToString("00");
            string secText = Mathf.FloorToInt(remainingSeconds).ToString("00");
            Text.text = hourText + ":" + minText + ":" + secText;
        }
    }
}
