/*
 * A component that carries one public Distance value and has no behaviour of its own.
 */
using UnityEngine;

namespace aldetor.environment
{
    public class RandomPosition : MonoBehaviour
    {
        public float Distance;
    }
}
