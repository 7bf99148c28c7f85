/*
 * Each frame places this object where the camera's line of sight through Target meets the
 * horizontal plane through the origin. It scales the object uniformly by the length that one world
 * unit to the right of Target covers once projected onto that plane.
 */
using UnityEngine;

namespace aldetor
{
    public class PerspectiveMoving : MonoBehaviour
    {

        /// <summary>
        /// The target.
        /// </summary>
        public Transform Target;

        private Camera mainCamera;

        private Plane levelPlane;

        void Awake()
        {
            mainCamera = Camera.main;
            levelPlane = new Plane(Vector3.up, Vector3.zero);
        }

        void Update()
        {
            var cameraPosition = mainCamera.transform.position;

            var leftRay = new Ray(cameraPosition, Target.position - cameraPosition);
            var rightRay = new Ray(cameraPosition, Target.position + Vector3.right - cameraPosition);

            float distance;
            levelPlane.Raycast(leftRay, out distance);
            var left = leftRay.GetPoint(distance);

            levelPlane.Raycast(rightRay, out distance);
            var right = rightRay.GetPoint(distance);

            // The projected width of Target's one-unit offset becomes the scale, e.g. points 2
            // units apart on the plane give a scale of (2,2,2).
            float scale = (right - left).magnitude;

            transform.position = left;
            transform.localScale = Vector3.one * scale;
        }
    }
}
