using UnityEngine;

namespace Alpha
{
  /// <summary>
  /// Item that APPool hands out and takes back for reuse.
  /// </summary>
  public class APRecycleItem : MonoBehaviour
  {
    public virtual void ReleaseItem()
    {
      gameObject.SetActive(false);
    }
  }
}
