/*
 * Plays sound effects and looping music, each on its own AudioSource, which is made on first use
 * and made again if it was destroyed. The music and effects switches are kept in PlayerPrefs and
 * start on. Turning music off stops it at once, while turning effects off only blocks later Play
 * calls.
 */
using DG.Tweening;
using UnityEngine;

namespace Alpha
{
  /// <summary>
  /// Sound effects and looping music; both switches are kept in PlayerPrefs.
  /// </summary>
  public static class APSound
  {
    private static AudioSource _bgm;
    private static AudioSource _sfx;
    private static Tween _fade;

    private static AudioSource BGM
    {
      get
      {
        if (_bgm == null)
          _bgm = new GameObject("[BGM]").AddComponent<AudioSource>();
        return _bgm;
      }
    }

    private static AudioSource SFX
    {
      get
      {
        if (_sfx == null)
          _sfx = new GameObject("[SFX]").AddComponent<AudioSource>();
        return _sfx;
      }
    }

    public static bool EnableBGM
    {
      get { return PlayerPrefs.GetInt("APSound.EnableBGM", 1) == 1; }
      set
      {
        PlayerPrefs.SetInt("APSound.EnableBGM", value ? 1 : 0);
        // Turning music back on does not restart it; PlayBGM has to be called again.
        if (!value)
          BGM.Stop();
      }
    }

    public static bool EnableSFX
    {
      get { return PlayerPrefs.GetInt("APSound.EnableSFX", 1) == 1; }
      set { PlayerPrefs.SetInt("APSound.EnableSFX", value ? 1 : 0); }
    }

    public static void Play(string name)
    {
      if (EnableSFX)
        SFX.PlayOneShot(Resources.Load<AudioClip>(name));
    }

    public static void PlayBGM(string name)
    {
      if (!EnableBGM)
        return;

      BGM.clip = Resources.Load<AudioClip>(name);
      BGM.loop = true;
      BGM.Play();
    }

    /// <summary>
    /// Sets the music's volume, over half a second when fade is set.
    /// </summary>
    public static void ChangeVolume(string name, float volume, bool fade)
    {
      // A running fade is killed first, so it cannot keep writing the volume after this call.
      if (_fade != null)
        _fade.Kill();

      // The tween moves from the current volume to the target over half a second, for example from
      // 1 down to 0.3.
      if (fade)
        _fade = DOTween.To(() => BGM.volume, v => BGM.volume = v, volume, 0.5f);
      else
        BGM.volume = volume;
    }
  }
}
