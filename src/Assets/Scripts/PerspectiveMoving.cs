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

        private Plane p;

        void Awake()
        {
            mainCamera = Camera.main;
            p = new Plane(Vector3.up, Vector3.zero);
        }

        void Update()
        {
            var cameraPosition = mainCamera.transform.position;

            var leftRay = new Ray(cameraPosition, Target.position - cameraPosition);
            var rightRay = new Ray(cameraPosition, Target.position + Vector3.right - cameraPosition);

            float d;
            p.Raycast(leftRay, out d);
            var left = leftRay.GetPoint(d);

            p.Raycast(rightRay, out d);
            var right = rightRay.GetPoint(d);

            float scale = (right - left).magnitude;

            transform.position = left;
            transform.localScale = Vector3.one * scale;
        }
    }
}
