/*
 * Camera that follows the player ship every LateUpdate and adds a shake. Start takes offset and
 * rotation from the config when one is set, then measures where the right edge of the screen meets
 * the ground plane to get the factor that scales the ship's sideways offset, and passes a related
 * shift factor to GameUtil. Each frame the camera is placed at the ship position plus the offset
 * turned by the ship's orientation, and Perlin noise, scaled by an intensity that Shake resets and
 * that fades to zero, tilts its rotation.
 */
using aldetor.util;
using UnityEngine;

namespace aldetor
{
    public class FlightCamera : MonoBehaviour
    {
        public Vector3 Offset;
        public Vector3 Rotation;
        public FlightCameraConfig config;

        /// <summary>
        /// Random start position for the noise, so each camera instance shakes in its own pattern.
        /// </summary>
        private float random;
        private float ShipOffsetFactor;

        private Vector3 cameraPosition = Vector3.zero;

        /// <summary>
        /// Starts at zero, so there is no shake until Shake is called.
        /// </summary>
        private ValueEasing shakeIntensity = new ValueEasing(0, 0, 0.1f, EasingEquations.Linear);


        private void Start()
        {
            if (config)
            {
                Offset = config.cameraOffset;
                Rotation = config.cameraRotation;
            }

            cameraPosition = Offset;

            transform.position = Offset;
            transform.rotation = Quaternion.Euler(Rotation);

            random = Random.Range(-1000f, 1000f);

            // Ray through the bottom-right viewport corner, cast onto the plane y = 0 to find the
            // world x at the right edge of the screen.
            Ray rayRight = Camera.main.ViewportPointToRay(new Vector3(1, 0, 0));

            Plane plane = new Plane(Vector3.up, Vector3.zero);

            float distance = 0;
            plane.Raycast(rayRight, out distance);
            Vector3 point = rayRight.GetPoint(distance);

            // Example: if the edge reaches x = 20, diff is 10 and the factor is about 0.33; an
            // edge at or beyond x = 30 gives 0, which the clamp keeps from going negative.
            float diff = 30 - point.x;
            ShipOffsetFactor = Mathf.Max(0, (diff / 30) );

            // Viewport x of the world point at x = 30 minus 1 is how far past the right edge that
            // point lies; values inside the screen are clamped to 0.
            float maxOffset = Camera.main.WorldToViewportPoint(new Vector3(30, 1, 0)).x - 1;
            GameUtil.SetCameraShiftFactor(Mathf.Max(0, maxOffset));
        }

        public void Shake(float _intensity)
        {
            // Replaces any shake still running with a new linear easing from _intensity down to 0.
            shakeIntensity = new ValueEasing(_intensity, 0, 0.3f, EasingEquations.Linear);
        }


        private void LateUpdate()
        {
            // Advanced with deltaTime scaled by TimeManager.TimeScale, so the shake fades at game
            // speed.
            shakeIntensity.Increase(Time.deltaTime  * TimeManager.TimeScale);

            PlayerShip player = LevelManager.Instance.Player;

            // Without a player the camera keeps its last position and rotation.
            if (player)
            {
                Vector3 pos = player.ShipPosition + Quaternion.Euler(player.getOrientation()) * (Offset + Vector3.right * player.CurrentShipOffset.x * ShipOffsetFactor);
                // Slerp with t = 1 returns pos exactly, so the camera snaps to its target each
                // frame.
                cameraPosition = Vector3.Slerp(cameraPosition, pos, 1);

                // The noise sample point moves as intensity decays, so the shake pattern keeps
                // changing while it fades.
                float val = random + 2 * shakeIntensity.Current;
                float x = Mathf.PerlinNoise(val, random) * 2 - 1;
                float y = Mathf.PerlinNoise(random, val) * 2 - 1;

                // Both noise values are mapped to the range -1 to 1, so with intensity 2 the tilt
                // is at most 2 degrees on x and on y.
                Vector3 shake = new Vector3(x, y, 0) * shakeIntensity.Current;
                
                transform.rotation = Quaternion.Euler(Rotation + shake);
                transform.position = cameraPosition;
            }
        }
    }
}
