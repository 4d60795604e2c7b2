/*
 * Base page component: it needs a Canvas, a CanvasScaler and a CanvasGroup on its GameObject and
 * reads each through a property, and InputEnabled sets the CanvasGroup's interactable flag. The
 * four virtual hooks do nothing here; APPageManager calls them around each change of page.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Alpha
{
  /// <summary>
  /// Base of every page; APPageManager changes between them.
  /// </summary>
  [RequireComponent(typeof(Canvas), typeof(CanvasScaler), typeof(CanvasGroup))]
  public class APPageHandler : MonoBehaviour, IHandler
  {
    public bool InputEnabled
    {
      get { return GetComponent<CanvasGroup>().interactable; }
      set { GetComponent<CanvasGroup>().interactable = value; }
    }

    public Canvas PageCanvas
    {
      get { return GetComponent<Canvas>(); }
    }

    public CanvasScaler CS
    {
      get { return GetComponent<CanvasScaler>(); }
    }

    public virtual void OnWillEnter(object param) { }
    public virtual void OnDidEnter(object param) { }
    public virtual void OnWillLeave() { }
    public virtual void OnDidLeave() { }
  }
}
