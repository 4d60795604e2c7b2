/*
 * Shows popups by prefab name, making one instance per name and reusing it while it lives, and
 * lists the open ones in order, so the last one shown is current. Show turns off the parent page's
 * input. Hide takes the popup off the list at once and plays its closing animation, after which
 * the page's input comes back only if no other open popup has the same parent, and onClose gets
 * the result last.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Alpha
{
  /// <summary>
  /// Shows popups by prefab name over a page, whose input stays off while one of its popups is open.
  /// </summary>
  public static class APPopupManager
  {
    private static readonly Dictionary<string, APPopupHandler> _popups = new Dictionary<string, APPopupHandler>();
    private static readonly List<APPopupHandler> _opened = new List<APPopupHandler>();

    public static APPopupHandler CurrentPopup
    {
      get
      {
        // Popups destroyed with their scene compare equal to null and are dropped before the top
        // is read.
        _opened.RemoveAll(p => p == null);
        return _opened.Count > 0 ? _opened[_opened.Count - 1] : null;
      }
    }

    public static void Show(string name, APPageHandler parent, Action<object> onClose)
    {
      Show(name, parent, null, onClose);
    }

    public static void Show(string name, APPageHandler parent, object param, Action<object> onClose)
    {
      APPopupHandler popup;
      if (!_popups.TryGetValue(name, out popup) || popup == null)
      {
        popup = UnityEngine.Object.Instantiate(Resources.Load<GameObject>(name)).GetComponent<APPopupHandler>();
        _popups[name] = popup;
      }

      popup.parent = parent;
      popup.onClose = onClose;
      _opened.Add(popup);
      if (parent != null)
        parent.InputEnabled = false;

      popup.gameObject.SetActive(true);
      popup.OnWillEnter(param);
      // OnDidEnter waits until the 0.2-second grow animation ends.
      popup.Animate(true, () => popup.OnDidEnter(param));
    }

    internal static void Hide(APPopupHandler popup, object result)
    {
      // A second Hide while it closes is ignored.
      if (!_opened.Remove(popup))
        return;

      popup.OnWillLeave();
      popup.Animate(false, () =>
      {
        popup.gameObject.SetActive(false);
        popup.OnDidLeave();

        if (popup.parent != null && !_opened.Exists(p => p.parent == popup.parent))
          popup.parent.InputEnabled = true;

        if (popup.onClose != null)
          popup.onClose(result);
      });
    }
  }
}
