/*
 * Fades an object's CanvasGroup in and out without end after a start delay. It stays invisible for
 * WaitTime seconds, then alpha eases from 0 to 1 and back, each leg taking BlinkTime seconds.
 */
using UnityEngine;
using UnityEngine.UI;
using aldetor.util;
using aldetor;

namespace aldetor.ui
{
    public class BlinkingUI : MonoBehaviour
    {
        public float WaitTime;
        public float BlinkTime;

        private CanvasGroup canvasGroup;

        private float elapsedTime;
        private aldetor.util.ValueEasing alphaEasing;

        private void Start()
        {
            // A CanvasGroup is added when missing so alpha can always be driven; alpha 0 hides the
            // object during the wait.
            this.canvasGroup = GetComponent<CanvasGroup>();
            if(this.canvasGroup == null)
            {
                this.canvasGroup = gameObject.AddComponent<CanvasGroup>();
            }

            this.canvasGroup.alpha = 0;
        }


        private void Update()
        {
            this.elapsedTime += Time.deltaTime;

            if(this.alphaEasing == null)
            {
                if(this.elapsedTime >= WaitTime)
                {
                    // Subtracting keeps this frame's overshoot; elapsedTime is no longer read once
                    // an easing exists.
                    this.elapsedTime -= this.WaitTime;
                    this.alphaEasing = new ValueEasing(0, 1, BlinkTime, SplineEasing.QuadOut);
                }
            }

            if(this.alphaEasing != null)
            {
                this.alphaEasing.Increase(Time.deltaTime);

                this.canvasGroup.alpha = this.alphaEasing.Current;

                if(this.alphaEasing.EndReached)
                {
                    // The direction of the next fade depends on where the last one ended: near 1
                    // fades out, near 0 fades in, so one full blink lasts 2 × BlinkTime.
                    if(this.canvasGroup.alpha>0.5f)
                    {
                        this.alphaEasing = new ValueEasing(1, 0, BlinkTime, SplineEasing.QuadIn);
                    }
                    else
                    {
                        this.alphaEasing = new ValueEasing(0, 1, BlinkTime, SplineEasing.QuadOut);
                    }
                }
            }

        }
    }
}
