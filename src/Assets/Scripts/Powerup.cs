/*
 * Moves a powerup along a curve that homes in on the player ship. OnEnable fixes two start points:
 * the spawn position, and a point a quarter of the way toward the player pushed one unit sideways.
 * Each Update rebuilds an equidistant spline from those points plus the player's current position.
 * It then places the object at a distance of elapsed scaled time times Speed along that spline.
 */
using UnityEngine;
using System.Collections.Generic;

namespace aldetor
{
    /// <summary>
    /// Powerup.
    /// </summary>
    public class Powerup : MonoBehaviour
    {
        /// <summary>
        /// The speed.
        /// </summary>
        public float Speed;

        private List<PointWithTime> startPath;

        private SplineIterator splineIterator;

        private float elapsedTime;

        void OnEnable()
        {
            startPath = new List<PointWithTime>();

            startPath.Add(new PointWithTime()
                { point = transform.position, time = 0 });

            // The cross product with up gives a horizontal direction perpendicular to the line to
            // the player.
            var cross = Vector3.Cross(Vector3.up, (LevelManager.Instance.Player.transform.position - transform.position).normalized);

            startPath.Add(new PointWithTime()
                    { point = Vector3.Lerp(transform.position, LevelManager.Instance.Player.transform.position, 0.25f) + cross * 1f, time = 1f });

            elapsedTime = 0f;
        }

        /// <summary>
        /// Update this instance.
        /// </summary>
        void Update()
        {
            elapsedTime += Time.deltaTime * TimeManager.TimeScale;

            var pointTime = new List<PointWithTime>();
            for (int i = 0; i < startPath.Count; ++i)
            {
                pointTime.Add(startPath[i]);
            }
            pointTime.Add(new PointWithTime() { point = LevelManager.Instance.Player.transform.position, time = 99f});

            var realPoints = SplineUtil.GetEquidistantPoints(pointTime, 1f, 0.5f);

            splineIterator = new SplineIterator(realPoints);
            splineIterator.Increase(elapsedTime * Speed, true);

            // Once the distance passes the spline's end, the position is no longer updated and the
            // object stays where it was.
            if (!splineIterator.EndReached)
            {
                transform.position = splineIterator.Position;
            }
        }
    }
}
