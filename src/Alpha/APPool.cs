using System.Collections.Generic;
using UnityEngine;

namespace Alpha
{
  /// <summary>
  /// Pool of prefab instances kept by prefab name; an abandoned item is reused before a new one is made.
  /// </summary>
  public static class APPool
  {
    private static readonly Dictionary<string, Stack<APRecycleItem>> _items = new Dictionary<string, Stack<APRecycleItem>>();

    public static T GetItem<T>(string name, Transform parent) where T : APRecycleItem
    {
      T item = null;
      Stack<APRecycleItem> items;
      // Items dropped with an earlier scene compare equal to null and are skipped.
      if (_items.TryGetValue(name, out items))
      {
        while (item == null && items.Count > 0)
          item = items.Pop() as T;
      }

      if (item == null)
      {
        item = Object.Instantiate(Resources.Load<GameObject>(name)).GetComponent<T>();
        item.gameObject.name = name;
      }

      item.transform.SetParent(parent);
      item.gameObject.SetActive(true);
      return item;
    }

    public static void Abandon(APRecycleItem item)
    {
      item.ReleaseItem();

      Stack<APRecycleItem> items;
      if (!_items.TryGetValue(item.gameObject.name, out items))
        _items[item.gameObject.name] = items = new Stack<APRecycleItem>();
      items.Push(item);
    }
  }
}
