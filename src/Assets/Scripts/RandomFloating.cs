/*
 * Spins an object about its local axes at a constant random rate. On each enable, every axis gets
 * a rate between -MaxSpeed and MaxSpeed degrees per second. The spin is scaled by the game's time
 * scale unless IgnoreTimemanager is set.
 */
using UnityEngine;

namespace aldetor
{
    public class RandomFloating : MonoBehaviour
    {
        public float MaxSpeed;

        public bool IgnoreTimemanager;

        private Vector3 floatingRotation = Vector3.zero;

        void Start()
        {
        }

        void OnEnable()
        {
            floatingRotation = new Vector3(Random.Range(-MaxSpeed, MaxSpeed),
                Random.Range(-MaxSpeed, MaxSpeed), Random.Range(-MaxSpeed, MaxSpeed));
        }

        /// <summary>
        /// Update this instance.
        /// </summary>
        void Update()
        {
            var deltaTime = Time.deltaTime;

            if (!IgnoreTimemanager)
            {
                deltaTime *= TimeManager.TimeScale;
            }
            transform.rotation = transform.rotation * Quaternion.Euler(floatingRotation * deltaTime);
        }
    }
}
