/*
 * Passes Time.deltaTime to the shared CollectableItemManager each frame.
 */
using UnityEngine;

namespace aldetor
{
  public class CollectableItemManagerBehaviour : MonoBehaviour
  {
    void Update()
    {
      CollectableItemManager.Instance.CallUpdate(Time.deltaTime);
    }
  }
}
