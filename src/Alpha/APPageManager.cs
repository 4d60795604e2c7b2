using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

namespace Alpha
{
  /// <summary>
  /// Changes the shown page by prefab name, passing a parameter to the new page.
  /// </summary>
  public static class APPageManager
  {
    private static readonly Dictionary<string, APPageHandler> _pages = new Dictionary<string, APPageHandler>();
    private static APPageHandler _current;
    private static Tween _transition;

    public static bool IsPlayingTransition
    {
      get { return _transition != null && _transition.IsActive(); }
    }

    public static void Change(string name)
    {
      Change(name, null);
    }

    public static void Change(string name, object param)
    {
      APPageHandler page;
      if (!_pages.TryGetValue(name, out page) || page == null)
      {
        page = Object.Instantiate(Resources.Load<GameObject>(name)).GetComponent<APPageHandler>();
        _pages[name] = page;
      }

      APPageHandler prev = _current;
      _current = page;

      if (prev != null)
        prev.OnWillLeave();

      page.gameObject.SetActive(true);
      page.OnWillEnter(param);

      // The old page stays up for the short transition, then the new one is entered.
      _transition = DOTween.Sequence().AppendInterval(0.3f).OnComplete(() =>
      {
        if (prev != null)
        {
          prev.gameObject.SetActive(false);
          prev.OnDidLeave();
        }
        page.OnDidEnter(param);
      });
    }
  }
}
