/*
 * Draws a line behind a moving object. The owner passes positions to AddPosition, and points at
 * least 0.3 apart are queued with the trail's elapsed time. Update drops points older than maxAge
 * and redraws the rest, followed by the latest position. After Detach, the trail keeps shrinking
 * and returns itself to the pool once it is empty.
 */
using System.Collections.Generic;
using UnityEngine;
using aldetor;

namespace aldetor
{
    public struct PointWithTime
    {
        public float time;
        public Vector3 point;
    }

    public class Trail : MonoBehaviour
    {
        Queue<PointWithTime> trail = new Queue<PointWithTime>();
        /// <summary>
        /// Elapsed time uses the scaled game clock, and stored point times are measured against it.
        /// </summary>
        float elapsedTime = 0.0f;

        public Material material;

        public float maxAge = 1.0f;

        Vector3 lastPosition;
        Vector3 lastSavedPosition;

        private LineRenderer lineRenderer;

        // Will be deactivated if the Trail-Parent dies
        private bool attached;

        public Color startColor, endColor;

        public void Detach()
        {
            attached = false;
        }

        void Start()
        {

        }

        // Use this for initialization
        void OnEnable()
        {
            attached = true;
            lineRenderer = GetComponent<LineRenderer>();
            // A LineRenderer is configured only when this code adds it. An existing one keeps its
            // own settings.
            if (!lineRenderer)
            {
                lineRenderer = gameObject.AddComponent<LineRenderer>();
                lineRenderer.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
                lineRenderer.receiveShadows = false;
                lineRenderer.useLightProbes = false;
                lineRenderer.sharedMaterial = material;
                // The colors are passed as endColor then startColor, so endColor is applied at the
                // oldest point.
                lineRenderer.SetColors(endColor, startColor);
                lineRenderer.SetWidth(0.7f, 0.8f);
            }

            // Reset on every enable so a pooled trail doesn't draw points from its previous use.
            trail.Clear();
            elapsedTime = 0.0f;
        }

        void OnDisable()
        {
            attached = false;
        }

        public void AddPosition(Vector3 _position)
        {
            float distance = (lastSavedPosition - _position).magnitude;

            // The first point is always stored. After that, a point is stored only if it is 0.3 or
            // more from the last stored one, which keeps the vertex count down on slow movement.
            if ( (trail.Count==0) || (distance >= 0.3f) )
            {
                trail.Enqueue( new PointWithTime() { point = _position, time = elapsedTime });
                lastSavedPosition = _position;
            }
            // Always tracked, even when not stored, so the line can still reach the object's
            // current position.
            lastPosition = _position;
        }

        void Update()
        {
            float deltaTime = Time.deltaTime * TimeManager.TimeScale;
            elapsedTime += deltaTime;

            // Points older than maxAge are dropped. For example, at elapsed 3.2 with maxAge 1,
            // points stored before 2.2 go. The queue is in time order, so the loop stops at the
            // first point that is young enough.
            float shiftBorder = elapsedTime - maxAge;

            while (trail.Count != 0)
            {
                PointWithTime val = trail.Peek();
                if (val.time < shiftBorder)
                {
                    trail.Dequeue();
                }
                else
                {
                    break;
                }
            }

            // An attached trail stays even when it has no points, because the owner may still add
            // more.
            if (trail.Count == 0 && !attached)
            {
                PooledObjectManager.ReleaseManagedObject(gameObject);
                return;
            }

            // One extra vertex holds lastPosition, so the line ends exactly at the object even
            // between stored points.
            var verts = new Vector3[trail.Count + 1];
            int i = 0;
            foreach (PointWithTime item in trail)
            {
                verts[i] = item.point;
                i++;
            }
            verts[trail.Count] = lastPosition;

            lineRenderer.SetVertexCount(verts.Length);
            lineRenderer.SetPositions(verts);
        }
    }
}
