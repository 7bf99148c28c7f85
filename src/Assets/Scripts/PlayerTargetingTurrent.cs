/*
 * Turns the object about the vertical axis toward the player at up to RotationSpeed degrees per
 * second of scaled time. On the first frame after enable it snaps straight to the player's
 * bearing.
 */
using UnityEngine;

namespace aldetor
{
    public class PlayerTargetingTurrent : MonoBehaviour
    {

        public float RotationSpeed;
        private bool firstFrame = true;

        void OnEnable()
        {
            firstFrame = true;
        }

        void Update()
        {
            Vector3 dir = LevelManager.Instance.Player.transform.position - transform.position;
            Quaternion dirQuat = Quaternion.FromToRotation(Vector3.forward, dir);
            // Keeps only the yaw of the bearing, so the turret stays level whatever the height
            // difference.
            Quaternion newRotation = Quaternion.Euler(0.0f, dirQuat.eulerAngles.y, 0.0f);

            if (firstFrame)
            {
                transform.rotation = newRotation;
                firstFrame = false;
            }

            // Limits each step in degrees; for example, 90 at a smooth delta of 0.02 turns at most
            // 1.8 degrees.
            transform.rotation = Quaternion.RotateTowards(transform.rotation, newRotation,
                RotationSpeed*Time.smoothDeltaTime*TimeManager.TimeScale);
        }
    }
}
