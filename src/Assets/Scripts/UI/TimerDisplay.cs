/*
 * Shows the whole seconds since Start as minutes and seconds. It uses realtimeSinceStartup, which
 * the time scale doesn't slow or pause. For example, 125 seconds shows 2:05.
 */
using UnityEngine;
using UnityEngine.UI;

namespace aldetor
{
    public class TimerDisplay : MonoBehaviour
    {
        private float startTime;
        private Text textComponent;
        // Use this for initialization
        void Start()
        {
            startTime = Time.realtimeSinceStartup;
            textComponent = GetComponent<Text>();
        }

        // Update is called once per frame
        void Update()
        {
            var seconds = (int)(Time.realtimeSinceStartup - startTime);
            var secondsPart = seconds % 60;
            var minutes = seconds / 60;
            // Only the seconds are padded to two digits, and the minutes grow without a limit on
            // width.
            if (secondsPart < 10)
            {
                textComponent.text = minutes + ":0" + secondsPart;
            }
            else
            {
                textComponent.text = minutes + ":" + secondsPart;
            }
        }
    }
}
