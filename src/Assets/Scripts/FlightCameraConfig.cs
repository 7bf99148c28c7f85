/*
 * Asset holding the camera offset and Euler rotation that FlightCamera copies in Start; its sanity
 * check always passes.
 */
using UnityEngine;
namespace aldetor
{
    
    [CreateAssetMenu()]
    public class FlightCameraConfig : ScriptableObject, ISanityCheck
    {
        public Vector3 cameraOffset;
        public Vector3 cameraRotation;

        public bool DoSanityCheck()
        {
            return true;
        }

    }
}
