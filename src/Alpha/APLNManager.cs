using UnityEngine;

namespace Alpha
{
  /// <summary>
  /// Local notifications switch, kept in PlayerPrefs.
  /// </summary>
  public static class APLNManager
  {
    public static bool IsEnabled
    {
      get { return PlayerPrefs.GetInt("APLNManager.IsEnabled", 1) == 1; }
      set { PlayerPrefs.SetInt("APLNManager.IsEnabled", value ? 1 : 0); }
    }
  }
}
