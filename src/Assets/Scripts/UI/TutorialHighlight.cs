/*
 * Draws a pulsing image over a TutorialAwareButton. Each frame it matches its rect to the target's
 * bounds in the parent's space. It also eases from full opacity at scale 1 to transparent at scale
 * Factor over Duration seconds, then repeats. The image stays hidden until a target is set.
 */
using UnityEngine;
using aldetor.util;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace aldetor.ui
{
    public class TutorialHighlight : MonoBehaviour
    {
        TutorialAwareButton target;

        public Image Image;
        public CanvasGroup canvasGroup;

        RectTransform rectTransform;

        [Header("Animation")]
        public SplineEasing Easing;
        public float Duration;
        public float Factor;
        ValueEasing alphaEasing;

        public TutorialAwareButton Target {
            get {
                return target;
            }
        }

        // Use this for initialization
        void Awake()
        {
            rectTransform = GetComponent<RectTransform>();

            // Hidden until Update sees a target.
            Image.gameObject.SetActive(false);
        }

        public void SetTarget(TutorialAwareButton _button)
        {
            target = _button;

            Image.sprite = _button.HighlightImage;

            // A new easing on each SetTarget restarts the pulse from the start.
            alphaEasing = new ValueEasing(0f, 1f, Duration, Easing);
        }

        // Update is called once per frame
        void Update()
        {
            // Unity's object test is false for a null or destroyed target, and then nothing is
            // updated.
            if (target)
            {
                Image.gameObject.SetActive(true);

                // Bounds are in the parent's local space; extents are half-sizes, which is why
                // they are doubled for sizeDelta.
                Bounds bounds = RectTransformUtility.CalculateRelativeRectTransformBounds(transform.parent, target.transform);

                rectTransform.anchoredPosition = bounds.center;
                rectTransform.sizeDelta = bounds.extents * 2f;

                if (alphaEasing != null)
                {
                    alphaEasing.Increase(Time.deltaTime);

                    // With Current at 0.5 and Factor 1.5, alpha is 0.5 and the scale is 1.25.
                    canvasGroup.alpha = 1f - alphaEasing.Current;

                    float f = Mathf.Lerp(1f, Factor, alphaEasing.Current);
                    Image.transform.localScale = new Vector3(f, f, 1f);

                    if (alphaEasing.EndReached)
                    {
                        // Replaced when finished, so the pulse loops for as long as there is a
                        // target.
                        alphaEasing = new ValueEasing(0f, 1f, Duration, Easing);
                    }
                }
            }
        }
    }
}
