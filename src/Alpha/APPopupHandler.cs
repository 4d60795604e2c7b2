using System;
using DG.Tweening;
using UnityEngine;

namespace Alpha
{
  /// <summary>
  /// Base of every popup; APPopupManager shows it, and Hide closes it with a result for the caller.
  /// </summary>
  public class APPopupHandler : MonoBehaviour, IHandler
  {
    internal APPageHandler parent;
    internal Action<object> onClose;

    private Tween _animation;

    public bool IsPlayingAnimation
    {
      get { return _animation != null && _animation.IsActive(); }
    }

    public virtual void OnWillEnter(object param) { }
    public virtual void OnDidEnter(object param) { }
    public virtual void OnWillLeave() { }
    public virtual void OnDidLeave() { }

    public void Hide()
    {
      Hide(null);
    }

    public void Hide(object result)
    {
      APPopupManager.Hide(this, result);
    }

    /// <summary>
    /// Opening grows the popup from 0.8 to full size; closing shrinks it back.
    /// </summary>
    internal void Animate(bool open, Action onComplete)
    {
      if (_animation != null)
        _animation.Kill();

      transform.localScale = Vector3.one * (open ? 0.8f : 1f);
      _animation = transform.DOScale(Vector3.one * (open ? 1f : 0.8f), 0.2f).OnComplete(() => onComplete());
    }
  }
}
