/*
 * Moves this object each frame by the player ship's path movement scaled by Factor, so 1 moves in
 * step with the ship and 0 stays put. It also sets the exposure value on its material.
 */
using UnityEngine;

namespace aldetor
{
    public class ParallaxMovingPlane : MonoBehaviour
    {
        private MeshRenderer meshRendererComp;

        [Range(0f, 1f)]
        public float Factor = 1f;

        void Awake()
        {
            meshRendererComp = GetComponent<MeshRenderer>();
        }

        // Update is called once per frame
        void Update()
        {
            transform.position += LevelManager.Instance.Player.ShipDeltaPosition * Factor;
        }

        public void SetExposure(float _exposure)
        {
            meshRendererComp.material.SetFloat(ShaderManager.ExposureId, _exposure);
        }
    }
}
