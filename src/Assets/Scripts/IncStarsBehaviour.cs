/*
 * On trigger entry, returns itself to the pool and adds count stars through PointsManager.
 */
using UnityEngine;

namespace aldetor
{
  public class IncStarsBehaviour : MonoBehaviour
  {
    public int count;
    void OnTriggerEnter()
    {
      PooledObjectManager.ReleaseManagedObject(gameObject);
      PointsManager.Instance.AddStars(count);
    }
  }
}
