/*
 * Scrolls two sets of background planes toward negative z in an endless loop and follows the
 * player's x and z each frame. Base and additive planes share one speed and alpha, but additive
 * planes move at 0.6 of that speed. FadeOut creates two easings, each starting at 1 and ending at
 * 0, that scale the alpha and speed of their own set. Once both easings reach their end, the
 * object deactivates itself. Awake caches each plane's material instance so alpha changes apply to
 * that plane only.
 */
using UnityEngine;
using aldetor.util;

namespace aldetor
{
    public class ScrollingBackground : MonoBehaviour
    {

        //----------
        // Serialized Editor Fields
        //----------
        [Header("BasePlanes")]
        public GameObject[] Planes;
        public SplineEasing FadeOutEasing;
        public float FadeOutDuration;
        private ValueEasing fadeOut;
        private Material[] planeMaterials;

        [Header("Additive Planes")]
        public GameObject[] AdditivePlanes;
        public SplineEasing AdditiveFadeOutEasing;
        public float AdditiveFadeOutDuration;
        private ValueEasing additiveFadeOut;
        private Material[] additivePlaneMaterials;

        public float minz;
        public float addz;
        public float speed;
        public float alpha;

        private float currentSpeed;

        //----------
        // Entry Points
        //----------

        void Awake()
        {
            // Renderer.material gives a per-renderer copy, so SetFloat below doesn't touch other
            // objects that share the asset.
            planeMaterials = new Material[Planes.Length];
            for (int i = 0; i < Planes.Length; i++)
            {
                planeMaterials[i] = Planes[i].GetComponent<MeshRenderer>().material;
            }

            additivePlaneMaterials = new Material[AdditivePlanes.Length];
            for (int i = 0; i < AdditivePlanes.Length; i++)
            {
                additivePlaneMaterials[i] = AdditivePlanes[i].GetComponent<MeshRenderer>().material;
            }
        }

        // Moves a plane and wraps it back once it passes minz
        private void MovePlane(GameObject _obj, Vector3 vec)
        {
            _obj.transform.localPosition += vec;
            // Wraps a plane forward once it passes minz. For example, with minz -20 and addz 40, a
            // plane at -20.1 jumps to 19.9.
            if (_obj.transform.localPosition.z < minz)
            {
                _obj.transform.localPosition += new Vector3(0,0,addz);
            }
        }

        private void checkAndDisableObject()
        {
            // Both easings are created together in FadeOut, so neither is null when this runs, and
            // the object deactivates only after the slower one finishes.
            if (fadeOut.EndReached && additiveFadeOut.EndReached)
            {
                gameObject.SetActive(false);
            }
        }

        // Update is called once per frame
        void Update()
        {
            // Without a fade, both sets use the full speed and configured alpha.
            float currentVelocity = speed;
            float currentAdditiveVelocity = speed;

            float currentAlpha = alpha;
            float currentAdditiveAlpha = alpha;

            if (fadeOut != null)
            {
                fadeOut.Increase(Time.deltaTime);
                currentAlpha = fadeOut.Current;
                // The easing scales speed and alpha together. For example, speed 10 at Current 0.5
                // moves at 5 with alpha 0.5, so planes slow as they fade.
                currentVelocity = speed * fadeOut.Current;
                checkAndDisableObject();
            }
            if (additiveFadeOut != null)
            {
                additiveFadeOut.Increase(Time.deltaTime);
                currentAdditiveAlpha = additiveFadeOut.Current;
                currentAdditiveVelocity = speed * additiveFadeOut.Current;
                checkAndDisableObject();
            }

            // If there is no player, the background stays where it is while the planes keep
            // scrolling.
            if (LevelManager.Instance.Player)
            {
                Vector3 playerPosition = LevelManager.Instance.Player.ShipPosition;
                transform.position = new Vector3(playerPosition.x, transform.position.y, playerPosition.z);
            }

            Vector3 movevecBase = new Vector3(0, 0, -1) * Time.deltaTime * currentVelocity;

            for (int i = 0; i < Planes.Length; i++)
            {
                MovePlane(Planes[i], movevecBase);
                planeMaterials[i].SetFloat(ShaderManager.AlphaId, currentAlpha);
            }

            Vector3 movevecAdditive = new Vector3(0, 0, -1) * Time.deltaTime * currentAdditiveVelocity;

            for (int i = 0; i < AdditivePlanes.Length; i++)
            {
                // The additive layer moves at 0.6 of the base speed, which gives a parallax
                // effect.
                MovePlane(AdditivePlanes[i], movevecAdditive * 0.6f);
                additivePlaneMaterials[i].SetFloat(ShaderManager.AlphaId, currentAdditiveAlpha);
            }
        }

        /// <summary>
        /// Calling this again restarts both fades from 1.
        /// </summary>
        public void FadeOut()
        {
            fadeOut = new ValueEasing(1.0f, 0.0f, FadeOutDuration, FadeOutEasing);
            additiveFadeOut = new ValueEasing(1.0f, 0.0f, AdditiveFadeOutDuration, AdditiveFadeOutEasing);
        }
    }
}
