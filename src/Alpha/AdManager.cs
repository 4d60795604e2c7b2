/*
 * Declares shared interfaces for circles, page lifecycle handlers and page transitions, plus
 * integer ad mode constants.
 */
using System.Collections.Generic;
using UnityEngine;

public interface ICircle
{
  Vector2 Center { get; }
  float Radius { get; }
}

namespace Alpha
{
  public interface IHandler
  {
    void OnWillEnter(object param);
    void OnDidEnter(object param);
    void OnWillLeave();
    void OnDidLeave();
  }

  public interface IPageTransition
  {
    System.Collections.IEnumerator TransitionIn(Alpha.APPageHandler page);
    System.Collections.IEnumerator TransitionOut(Alpha.APPageHandler outPage);
  }
}

public static class AdManagerMode
{
  /// <summary>
  /// The three values sit in separate bits (1, 16 and 256), so any of them can be combined with
  /// bitwise OR without overlapping.
  /// </summary>
  public const int Banner = 1;
  public const int Interstitial = 16;
  public const int Video = 256;
}
