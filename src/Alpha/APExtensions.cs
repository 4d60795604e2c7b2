using UnityEngine;

namespace Alpha
{
  public static class APExtensions
  {
    /// <summary>
    /// World-space bounds of the rect, scaled by its local scale.
    /// </summary>
    public static Bounds GetBounds(this RectTransform rt)
    {
      return new Bounds(rt.position, new Vector3(rt.rect.width * rt.localScale.x, rt.rect.height * rt.localScale.y, 0f));
    }
  }
}
