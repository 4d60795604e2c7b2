/*
 * Theme picker popup. On entry it returns any previous entries to APPool and builds one Theme per
 * GameSetting.ThemeInfos. A theme is unlocked if it is free, if the cheat profile is on, or if the
 * lowercase "<type>_theme" wallet item is owned, and the saved GameData.Theme is switched on.
 * Selecting a theme saves it, and the buy button unlocks a theme by rewarded videos or coins.
 * Leaving returns all entries to the pool. Hide passes RESULT.STORE from the coin button and
 * RESULT.NONE from close.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Alpha;
using PriveLio;

public class ThemePopup : APPopupHandler
{
	public enum RESULT
	{
		NONE,
		STORE,
	}

	[SerializeField]
	private ToggleGroup _tg;
	[SerializeField]
	private Text _coinCount;
	[SerializeField]
	private GameObject _loading;
	[SerializeField]
	private RectTransform _coinIcon;

	private List<Theme> _themes = new List<Theme>();

	public override void OnWillEnter(object param)
	{
		for (int i = 0; i < _themes.Count; ++i)
		{
			APPool.Abandon(_themes[i]);
		}
		_themes.Clear ();

		// init theme
		if (_themes.Count == 0)
		{
			// The list was just cleared, so entries are rebuilt from the settings on every entry.
			for (int i = 0; i < GameSetting.ThemeInfos.Count; ++i)
			{
				Theme item = APPool.GetItem<Theme>("Theme", _tg.transform);
				item.transform.localScale = Vector3.one;
				item.ResetTheme(_tg, GameSetting.ThemeInfos[i], OnSelect, OnBuy);

				_themes.Add (item);

				string id = string.Format ("{0}_theme", GameSetting.ThemeInfos [i].Type.ToString ().ToLower ());

				// Themes with METHOD.FREE are always usable; others need the wallet item unless
				// the cheat profile is on.
				if (GameSetting.ThemeInfos [i].Method == ThemeInfo.METHOD.FREE)
				{
					item.IsEnabled = true;
				}
				else
				{
					if (Profile.IsEnableCheat)
						item.IsEnabled = true;
					else
						item.IsEnabled = Wallet.GetItemCount (id) > 0;
				}

				if (GameSetting.ThemeInfos [i].Type == GameData.Theme)
					item.IsOn = true;
			}
		}

		UpdateUI ();
	}

	public override void OnDidLeave()
	{
		for (int i = 0; i < _themes.Count; ++i)
		{
			APPool.Abandon(_themes[i]);
		}
		_themes.Clear ();
	}

	public void OnClickCoins()
	{
		APSound.Play ("click");

		// store 로 전환
		Hide (RESULT.STORE);
	}

	public void OnClose()
	{
		APSound.Play ("click");
		Hide (RESULT.NONE);
	}

	/// <summary>
	/// Persists the choice immediately, so the theme survives closing the popup any way.
	/// </summary>
	private void OnSelect(Theme theme)
	{
		APSound.Play ("click");

		GameData.Theme = theme.Info.Type;
		GameData.Save ();
	}

	private void OnBuy(Theme theme)
	{
		APSound.Play ("click");
		string id = string.Format ("{0}_theme", theme.Info.Type.ToString ().ToLower ());

		// An already unlocked theme is simply switched on, which selects it through the toggle.
		if (theme.IsEnabled)
		{
			theme.IsOn = true;
		}
		else
		{
			if (theme.Info.Method == ThemeInfo.METHOD.VIDEO)
			{
				// With no video available the click only plays the sound.
				if (Context.AdManager.IsPossibleToShowVideo ())
				{
					_loading.SetActive (true);
					Context.AdManager.ShowVideo ("theme", (complete) => {

						// 광고 시청 성공
						if (complete)
						{
							// Each completed video adds one to the stored progress. Example: with
							// Worth 3, the third completed video grants the wallet item and
							// unlocks and selects the theme.
							int count = GameData.GetThemeRewardCount (theme.Info.Type) + 1;
							GameData.SetThemeRewardCount (theme.Info.Type, count);
							GameData.Save ();

							if (count >= theme.Info.Worth)
							{
								Wallet.Gain(id, 1);
								Wallet.Save ();
								theme.IsEnabled = true;
								theme.IsOn = true;
							}

							theme.UpdateUI();
						}

						_loading.SetActive (false);
					});
				}
			}
			else if (theme.Info.Method == ThemeInfo.METHOD.COIN)
			{
				// The theme item is granted before the coins are deducted, and both are saved
				// together.
				if (Wallet.GetItemCount ("coin") >= theme.Info.Worth)
				{
					Wallet.Gain (id, 1);
					Wallet.Use ("coin", (int)theme.Info.Worth, string.Format ("buy_theme_{0}", theme.Info.Type.ToString().ToLower()));
					Wallet.Save ();
					theme.IsEnabled = true;
					theme.IsOn = true;

					UpdateUI ();
					APSound.Play ("purchase");
				}
				else
				{
					// With too few coins, the coin icon pulses from 0.96 to 1.2 and back, then
					// hides.
					_coinIcon.gameObject.SetActive (true);
					_coinIcon.localScale = Vector3.one * 0.96f;
					_coinIcon.DOScale (Vector3.one * 1.20f, 0.2f).SetEase (Ease.OutQuad).SetLoops(2, LoopType.Yoyo).OnComplete(()=>{
						_coinIcon.gameObject.SetActive (false);
					});
				}
			}
			else if (theme.Info.Method == ThemeInfo.METHOD.IAP)
			{
			}
		}
	}

	private void UpdateUI()
	{
		_coinCount.text = Wallet.GetItemCount ("coin").ToString ();
	}
}
