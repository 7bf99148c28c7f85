/*
 * Each frame, passes Time.deltaTime to ProjectileManager, which steps every registered projectile.
 */
using UnityEngine;

namespace aldetor
{
    public class ProjectileManagerBehaviour : MonoBehaviour
    {
        void Update()
        {
            ProjectileManager.Instance.CallUpdate(Time.deltaTime);
        }
    }
}
