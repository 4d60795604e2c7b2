/*
 * Popup where watching three rewarded videos suppresses interstitial ads for a day. Progress is
 * kept in GameData.VideoCountOfTurnOffAD. The third completed video stamps TurnOffADTime, resets
 * the count, skips interstitials for 86400 seconds and closes the popup. Update polls until a
 * video becomes available, then enables the button.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Alpha;
using PriveLio;

public class TurnOffADPopup : APPopupHandler
{
	[SerializeField]
	private Text _remainCount;
	[SerializeField]
	private Text _watchCount;
	[SerializeField]
	private StoreButton _turnOffButton;
	[SerializeField]
	private GameObject _loading;

	public override void OnWillEnter (object param)
	{
		APSound.Play ("popup_show");
		UpdateUI ();

		_turnOffButton.IsEnable = Context.AdManager.IsPossibleToShowVideo ();
	}

	void Update()
	{
		if (Input.GetKeyUp (KeyCode.Escape))
			OnEscape ();

		// Once enabled, the button is no longer polled.
		if (_turnOffButton.IsEnable)
			return;

		_turnOffButton.IsEnable = Context.AdManager.IsPossibleToShowVideo ();
	}

	public void OnClickTurnOffAD()
	{
		if (Context.AdManager.IsPossibleToShowVideo ())
		{
			_turnOffButton.IsEnable = false;
			_loading.SetActive (true);

			Context.AdManager.ShowVideo ("adfree", complete => {

				if (complete)
				{
					// 시청 횟수 증가
					GameData.VideoCountOfTurnOffAD++;

					// 3회 보았으면 광고 제거
					if (GameData.VideoCountOfTurnOffAD > 2)
					{
						GameData.TurnOffADTime = DateTime.Now;
						GameData.VideoCountOfTurnOffAD = 0;
						// 60 * 60 * 24 = 86400 seconds, matching the one-day window TurnOffADTimer
						// counts down.
						Context.AdManager.SkipInterstitial(60 * 60 * 24);
						Hide();
					}

					GameData.Save();
				}

				_loading.SetActive(false);
				UpdateUI();
			});
		}
	}

	public void OnClickClose()
	{
		Hide ();
	}

	private void OnEscape()
	{
		if (IsPlayingAnimation)
			return;

		if (_loading.activeSelf)
			return;
		
		APSound.Play ("click");
		Hide ();
	}

	private void UpdateUI()
	{
		// Example: after one video the texts read "2" remaining and "1/3".
		_remainCount.text = (3 - GameData.VideoCountOfTurnOffAD).ToString ();
		_watchCount.text = string.Format ("{0}/3", GameData.VideoCountOfTurnOffAD);
	}
}
