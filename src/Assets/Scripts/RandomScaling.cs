/*
 * Gives the object a random uniform scale between MinScale and MaxScale each time it is enabled.
 */
using UnityEngine;

namespace aldetor
{
    public class RandomScaling : MonoBehaviour
    {
        public float MinScale = 1f;

        public float MaxScale = 1f;

        void OnEnable()
        {
            transform.localScale = Vector3.one * Random.Range(MinScale, MaxScale);
        }
    }
}
