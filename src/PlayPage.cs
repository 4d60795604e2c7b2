/*
 * Runs the play screen for one level and moves the player on from it. OnWillEnter takes the
 * LevelData, shows its title and has GameManager load it. Handlers subscribed in OnEnable then
 * react to load, state, progress and click events. starCount starts at 3 on each load and drops by
 * one for each help used. On CLEAR it is saved to the level, LampManager plays a celebration, and
 * the flow goes through an optional rating prompt, the ClearPopup and an optional interstitial
 * into the next level, or a package reward at the end. Most popups pause gm and resume it in their
 * close callback.
 */
using Alpha;
using PriveLio;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using PriveLio.Store;

public class PlayPage : APPageHandler
{
    [SerializeField]
    private GameManager gm;

    [SerializeField]
    private LampManager lm;

    [SerializeField]
    private EditorManager em;

    [SerializeField]
    private RectTransform playUI;

    [SerializeField]
    private RectTransform editorUI;

    [SerializeField]
    private RectTransform _toolbar;

    [SerializeField]
    private RectTransform _effectTarget;

    [SerializeField]
    private RectTransform[] _stars;

    [SerializeField]
    private RectTransform[] _effects;

    [SerializeField]
    private RectTransform[] _effectStars;

    [SerializeField]
    private Text levelText;

    [SerializeField]
    private Text editorLevelText;

    [SerializeField]
    private Text _flexibleCountText;

    [SerializeField]
    private GameObject skipButton;

    [SerializeField]
    private GameObject confetti;

    [SerializeField]
    private GameObject _loading;

    [SerializeField]
    private GameObject _flexibleCount;
    
    [SerializeField]
    private StoreButton _helpButton;

    /// <summary>
    /// Stars the player still holds this attempt: set to 3 in OnLoadLevel, lowered by help, written
    /// to level.StarCount on clear.
    /// </summary>
    private int starCount;

    /// <summary>
    /// The level's saved star count from before this attempt, captured before starCount is reset;
    /// ClearPopup receives both values.
    /// </summary>
    private int prevStarCount;

    private LevelData level;

    private bool isEditorMode;

    /// <summary>
    /// Limits the rewarded gift to one use per play; cleared each time the state goes from PREPARE
    /// to WAIT_INPUT.
    /// </summary>
    private bool giftUsed;

    private Sequence starSeq;

    /// <summary>
    /// Time.time at which WAIT_INPUT began; -1 stops the gift timer in Update.
    /// </summary>
    private float startTime = -1;

    private float _bannerHeight = -1;
    private float BannerHeight
    {
        get
        {
            if (_bannerHeight < 0)
            {
                float h = PageCanvas.pixelRect.height * (CS.referenceResolution.x / PageCanvas.pixelRect.width);
                _bannerHeight = AdManager.GetBannerHeightInPixel() * (h / UnityEngine.Screen.height);
            }

            return _bannerHeight;
        }
    }

    /// <summary>
    /// Reads LevelManager.Packages at level.PackageIndex, so it needs level set by OnWillEnter or
    /// LoadNextLevel first.
    /// </summary>
    private PackageData Package
    {
        get
        {
            return LevelManager.Packages[level.PackageIndex];
        }
    }

	public override void OnWillEnter(object param)
	{
        // The param is cast with 'as', so a param that is not LevelData leaves level null and the
        // next line's Package lookup throws.
        level = param as LevelData;
        // The title shows the zero-based index plus one, so Index 0 reads "Lv.1".
        levelText.text = string.Format("{0} Lv.{1}", Package.Name, level.Index + 1);

        UpdateGameUI();

        gm.LoadLevel(level, false);
	}

	public override void OnDidEnter(object param)
	{
        gm.ToolBarBounds = _toolbar.GetBounds();
	}

    private void Update()
    {
        // back key 계산
        if (Input.GetKeyUp(KeyCode.Escape))
            OnEscape();

        // The gift appears once 60 seconds have passed in WAIT_INPUT, none is visible or used yet,
        // fewer than 5 were claimed today, and a video ad is ready. Example: WAIT_INPUT at 10 s
        // shows it from 70 s on. A startTime of -1 keeps it off.
        if (!giftUsed && !gm.IsVisiableGift() && startTime > 0f && Time.time - startTime >= 60f && GameData.GiftCountInToday < 5 && Context.AdManager.IsPossibleToShowVideo())
            gm.ShowGift();
    }

    private void OnEnable()
    {
        // Each event subscribed here is removed in OnDisable. Without that pairing, handlers would
        // run for a disabled page and stack up on each re-enable.
        gm.OnLoadLevel += OnLoadLevel;
        gm.OnChangeState += OnChangeState;
        gm.OnChangeProgressEvent += OnChangeProgress;
        gm.OnChangeFlexibleCountEvent += OnChangeFlexibleCount;
        gm.OnClickThemeEvent += OnClickTheme;
        gm.OnClickCoinEvent += OnClickCoin;
        gm.OnClickGiftEvent += OnClickGift;
        gm.OnClickAdOffEvent += OnClickAdOff;
    }

    private void OnDisable()
    {
        gm.OnLoadLevel -= OnLoadLevel;
        gm.OnChangeState -= OnChangeState;
        gm.OnChangeProgressEvent -= OnChangeProgress;
        gm.OnChangeFlexibleCountEvent -= OnChangeFlexibleCount;
        gm.OnClickThemeEvent -= OnClickTheme;
        gm.OnClickCoinEvent -= OnClickCoin;
        gm.OnClickGiftEvent -= OnClickGift;
        gm.OnClickAdOffEvent -= OnClickAdOff;
    }

    public void OnClickPause()
    {
        // Only reacts while waiting for input. LEAVE reports an uncleared stage end before going
        // back to the level list; any other result resumes play.
        if (gm.State == GameManager.STATE.WAIT_INPUT)
        {
            APSound.Play("click");

            gm.Pause();
            APPopupManager.Show("PausePopup", this, (param) =>
            {
                if ((PausePopup.RESULT)param == PausePopup.RESULT.LEAVE)
                {
                    SendStageEndEvent(false);
                    APPageManager.Change("LevelPage", Package);
                }
                else
                {
                    gm.Resume();
                }
            });
        }
    }

    public void OnClickReset()
    {
        if (gm.State != GameManager.STATE.WAIT_INPUT)
            return;

        gm.Retry();
        APSound.Play("click");
    }

    public void OnClickHelp()
    {
        if (gm.State != GameManager.STATE.WAIT_INPUT)
            return;
        
        // At least two stars are needed, so the last star can never be spent on help.
        if (starCount <= 1)
            return;

        gm.Pause();

        APPopupManager.Show("ExtraGearPopup", this, (param) =>
        {
            if ((ExtraGearPopup.RESULT)param == ExtraGearPopup.RESULT.DO_IT)
            {
                // Example: 3 stars drop to 2. UpdateGameUI hides star index 2, and the effect
                // plays from that same index. gm.UseHelp and Resume run only once the effect
                // reaches its target, 0.5 s in.
                --starCount;
                UpdateGameUI();
                APSound.Play("use_hint");
                ShowStarEffect(starCount, () =>
                {
                    gm.UseHelp();
                    gm.Resume();
                });
            }
            else
            {
                gm.Resume();
            }
        });
    }

    public void OnClickHint()
    {
        if (gm.State != GameManager.STATE.WAIT_INPUT)
            return;

        gm.Pause();

        APPopupManager.Show("HintPopup", this, (param) => 
        {
            if ((HintPopup.RESULT)param == HintPopup.RESULT.USE)
            {
                // A hint costs 20 coins. It is applied before the coins are spent, and the spend
                // is tagged with package name and zero-based level index.
                if (Wallet.GetItemCount("coin") >= 20)
                {
                    gm.UseHint();

                    Wallet.Use("coin", 20, string.Format("{0}_{1}", Package.Name, level.Index));
                    Wallet.Save();

                    gm.Resume();
                    APSound.Play("item");
                }
                else
                {
                    // With too few coins the store opens instead. The hint is not applied
                    // afterwards, and the UI is only refreshed and play resumed.
                    APPopupManager.Show("StorePopup", this, (p) => 
                    {
                        UpdateGameUI();
                        gm.Resume();
                    });
                }
            }
            else
            {
                gm.Resume();
            }
        });

        APSound.Play("click");
    }

    public void OnClickSkip()
    {
        // The skip button that calls this is only shown between OnAfterDelay and
        // OnFinishCelebrate.
        lm.FinishCelebrate();
    }

    public void OnClickADFree()
    {
        // Does nothing once an "adfree" item is owned. Owning one also makes IsReadyInterstitial
        // return false.
        if (Wallet.GetItemCount("adfree") > 0)
            return;

        var shopItem = Context.UncleBill.GetShopItemByID("adfree");

        // The loading overlay covers the purchase and is hidden in the callback whether or not it
        // succeeded.
        _loading.SetActive(true);

        UncleBill.AskForBuy(shopItem.GetPriceID(), shopItem.consumable, (success) => 
        {
            if (success)
            {
                Wallet.Gain("adfree", 1, "iap");
                Wallet.Save();

                UpdateGameUI();
            }

            _loading.SetActive(false);
        });
    }

    public void OnClickWeekend()
    {
        if (gm.State == GameManager.STATE.WAIT_INPUT)
        {
            gm.Pause();

            APPopupManager.Show("WeekendPopup", this, (param) =>
            {
                UpdateGameUI();
                gm.Resume();
            });
        }

        // The click sound plays even when the state check above skipped the popup.
        APSound.Play("click");
    }

    public void OnClickLevel()
    {
       
    }

    public void OnClickNew()
    {
        
    }

    public void OnClickSave()
    {
       
    }

    private void OnLoadLevel()
    {
        // Resets lamp progress with the first lamp set for every loaded level.
        lm.ResetProgress(GameSetting.LampSets[0]);

        // Must run before starCount is reset, so prevStarCount holds the stored result and not
        // this attempt's.
        prevStarCount = level.StarCount;
        starCount = 3;

        UpdateGameUI();
    }

    private void OnChangeState(GameManager.STATE prev, GameManager.STATE next)
    {
        Debug.Log(prev + " -> " + next);

        // Entering play from PREPARE starts the gift timer, makes the gift available again and
        // reports the stage start.
        if (prev == GameManager.STATE.PREPARE && next == GameManager.STATE.WAIT_INPUT)
        {
            giftUsed = false;
            startTime = Time.time;

            SendStageStartEvent();
        }

        if (next == GameManager.STATE.CLEAR)
        {
            level.StarCount = starCount;
            GameData.Save();

            startTime = -1;
            // Input stays off until Celebrate2 calls OnAfterDelay; OnFinishCelebrate runs when the
            // celebration ends.
            InputEnabled = false;
            confetti.SetActive(true);

            APSound.ChangeVolume("bgm", 0.5f, true);
            lm.Celebrate2(lm.AnimationTime, OnAfterDelay, OnFinishCelebrate);

            SendStageEndEvent(true);
        }
    }

    private void OnAfterDelay()
    {
        InputEnabled = true;
        skipButton.SetActive(true);
    }

    private void OnFinishCelebrate()
    {
        skipButton.SetActive(false);

        // Example: in a package of 20 levels, index 19 is the last and goes to the reward branch;
        // lower indices continue with the next level.
        if (level.Index < Package.Levels.Count - 1)
        {
            GoToNextLevel();
        }
        else
        {
            if (Package.HasReceivedReward)
            {
                confetti.SetActive(false);
                APSound.ChangeVolume("bgm", 1f, true);
                APPageManager.Change("CarpenterRoomPage");
            }
            else
            {
                // The reward popup shows only once per package: the flag is set and saved right
                // away. Its close handler leads to CarpenterRoomPage.
                APPopupManager.Show("PackagePopup", this, Package.Index, OnClosePackagePopup);
                Package.HasReceivedReward = true;
                GameData.Save();
            }
        }
    }

    private void GoToNextLevel()
    {
        // Proceeds only while the game is still in CLEAR.
        if (gm.State != GameManager.STATE.CLEAR)
            return;

        // Every branch of the rating flow, both rate and feedback, ends in ShowClearPopup.
        if (IsRateTime())
        {
            APPopupManager.Show("HavingFunPopup", this, OnCloseHavingFunPopup);
        }
        else
        {
            ShowClearPopup();
        }
    }

    private void OnCloseHavingFunPopup(object param)
    {
        if ((HavingFunPopup.RESULT)param == HavingFunPopup.RESULT.LOVE_IT)
        {
            APPopupManager.Show("RatePopup", this, OnCloseRatePopup);
        }
        else
        {
            APPopupManager.Show("FeedbackPopup", this, OnCloseFeedbackPopup);
        }
    }

    private void OnCloseRatePopup(object param)
    {
        if ((RatePopup.RESULT)param == RatePopup.RESULT.SURE)
        {
            UncleBill.OpenStore();
        }

        ShowClearPopup();
    }

    private void OnCloseFeedbackPopup(object param)
    {
        if ((FeedbackPopup.RESULT)param == FeedbackPopup.RESULT.SURE)
        {
            Director.SendFeedback();
        }

        ShowClearPopup();
    }

    private void ShowClearPopup()
    {
        APPopupManager.Show("ClearPopup", this, new ClearPopup.Param(prevStarCount, starCount), OnCloseClearPopup);
    }

    private void OnCloseClearPopup(object param)
    {
        switch ((ClearPopup.RESULT)param)
        {
            case ClearPopup.RESULT.NONE:
                // With ads turned off or no interstitial ready, the next level loads at once;
                // otherwise the ad plays and the level loads in its callback whatever the result.
                if (GameData.IsTurnOffAD || !IsReadyInterstitial("clear", false))
                {
                    LoadNextLevel();
                }
                else
                {
                    _loading.SetActive(true);
                    Context.AdManager.ShowInterstitial("clear", false, (success) => 
                    {
                        _loading.SetActive(false);

                        LoadNextLevel();
                    });
                }
                break;
            // These paths load the next level without an interstitial. LoadNextLevel is only
            // reached after OnFinishCelebrate found a level after this one.
            case ClearPopup.RESULT.REWARD:
                LoadNextLevel();
                break;
            case ClearPopup.RESULT.LEAVE:
                APPageManager.Change("LevelPage", Package);
                break;
            case ClearPopup.RESULT.RETRY:
                // Reloading fires OnLoadLevel, which restores starCount to 3.
                gm.LoadLevel(level, false);
                break;
        }

        // Runs right after the switch. In the interstitial branch this comes before the ad's
        // callback loads the next level.
        confetti.SetActive(false);
        APSound.ChangeVolume("bgm", 1f, true);

        UpdateGameUI();
    }

    private void LoadNextLevel()
    {
        level = Package.Levels[level.Index + 1];
        gm.LoadLevel(level, false);

        levelText.text = string.Format("{0} Lv.{1}", Package.Name, level.Index + 1);
    }

    private bool IsRateTime()
    {
        // Asks only on a level whose zero-based index is 1 in a package past the first, never on
        // first run, and never after rating or opening the rate prompt. Example: package 1,
        // "Lv.2".
        if (Context.BMPlatform.isFirstRun)
            return false;

        if (GameData.WasRated)
            return false;

        if (GameData.HasOpendRate)
            return false;

        return (Package.Index > 0 && level.Index == 1);
    }

    private void OnEscape()
    {
        // Back is ignored during page transitions, while any popup is open, or outside WAIT_INPUT.
        if (APPageManager.IsPlayingTransition)
        {
            return;
        }

        if (APPopupManager.CurrentPopup != null)
        {
            return;
        }

        if (gm.State != GameManager.STATE.WAIT_INPUT)
        {
            return;
        }

        gm.Pause();
        APPopupManager.Show("PausePopup", this, OnClosePausePopup);
    }

    private void OnClosePausePopup(object param)
    {
        if ((PausePopup.RESULT)param == PausePopup.RESULT.LEAVE)
        {
            SendStageEndEvent(false);
            APPageManager.Change("LevelPage", Package);
        }
        else
        {
            gm.Resume();
        }
    }

    private bool IsReadyInterstitial(string zone, bool isEnter)
    {
        if (Wallet.GetItemCount("adfree") > 0)
        {
            return false;
        }

        return Context.AdManager.IsPossibleToShowInterstitial(zone, isEnter);
    }

    private void OnClosePackagePopup(object param)
    {
        confetti.SetActive(false);
        APSound.ChangeVolume("bgm", 1f, true);
        APPageManager.Change("CarpenterRoomPage");
    }

    private void OnChangeProgress(float progress)
    {
        lm.Progress = progress;
    }

    private void OnChangeFlexibleCount(int flexibleCount)
    {
        _flexibleCountText.text = flexibleCount.ToString();

        // Kills any running pulse and resets the scale first, so quick repeated changes do not
        // stack. Each pulse grows to 1.5 over 0.2 s and back, 0.4 s in all.
        DOTween.Kill(_flexibleCountText.transform);
        _flexibleCountText.transform.localScale = Vector3.one;
        _flexibleCountText.transform.DOScale(Vector3.one * 1.5f, 0.2f).SetEase(Ease.InOutQuad).SetLoops(2, LoopType.Yoyo);
    }

    private void OnClickTheme()
    {
        if (gm.State != GameManager.STATE.WAIT_INPUT)
            return;

        gm.Pause();

        APPopupManager.Show("ThemePopup", this, (param) =>
        {
            // The refresh runs whatever the theme popup returned. STORE chains into the store and
            // resumes only after that closes.
            gm.Refresh();

            if ((ThemePopup.RESULT)param == ThemePopup.RESULT.STORE)
            {
                APPopupManager.Show("StorePopup", this, (p) => 
                {
                    UpdateGameUI();
                    gm.Resume();
                });
            }
            else
            {
                UpdateGameUI();
                gm.Resume();
            }
        });
    }

    private void OnClickCoin()
    {
        if (gm.State != GameManager.STATE.WAIT_INPUT)
            return;

        gm.Pause();

        APPopupManager.Show("StorePopup", this, (param) =>
        {
            UpdateGameUI();
            gm.Resume();
        });
    }

    private void OnClickGift()
    {
        // An already used gift, or no video ready, only hides the gift.
        if (giftUsed)
        {
            gm.HideGift();
        }
        else
        {
            if (!Context.AdManager.IsPossibleToShowVideo())
            {
                gm.HideGift();
                return;
            }

            _loading.SetActive(true);

            Context.AdManager.ShowVideo("gift", (complete) => 
            {
                // Only a completed video grants the hint, marks the gift used and counts toward
                // the 5-per-day limit in Update. Otherwise the gift stays and the overlay is
                // cleared.
                if (complete)
                {
                    gm.UseHint();
                    gm.HideGift();
                    giftUsed = true;
                    
                    GameData.GiftCountInToday++;
                    GameData.Save();

                    APSound.Play("item");
                }

                _loading.SetActive(false);
            });
        }
    }

    private void OnClickAdOff()
    {
        // Pauses without the WAIT_INPUT check the other popups use.
        gm.Pause();

        APPopupManager.Show("TurnOffADPopup", this, (p) => 
        {
            gm.UpdateUI();
            gm.Resume();
        });
    }

    private void UpdateGameUI()
    {
        gm.BannerHeight = 0f;

        // Example: starCount 2 shows star indices 0 and 1 and hides 2; the help button is enabled
        // only while more than one star remains.
        for (int i = 0; i < _stars.Length; ++i)
        {
            _stars[i].gameObject.SetActive(i < starCount);
        }

        _helpButton.IsEnable = starCount > 1;
        _flexibleCount.SetActive(gm.FlexibleCount > 0);

        gm.UpdateUI();
    }

    private void ShowStarEffect(int index, System.Action onComplete)
    {
        // A sequence still playing is completed before a new one is built, so two never run at
        // once through starSeq.
        if (starSeq != null && starSeq.IsActive() && starSeq.IsPlaying())
        {
            starSeq.Complete();
        }

        // The index must be valid in _effects, _effectStars and _stars; OnClickHelp passes the new
        // starCount, 1 or 2.
        _effects[index].gameObject.SetActive(true);
        _effectStars[index].gameObject.SetActive(true);

        _effects[index].position = _stars[index].position;

        // Timeline: 0 to 0.5 s the effect flies from the star to _effectTarget. At 0.5 s the
        // effect star hides and onComplete runs. A 0.3 s hold follows, then the effect hides at
        // 0.8 s.
        starSeq = DOTween.Sequence();
        starSeq.Append(_effects[index].DOMove(_effectTarget.position, 0.5f).SetEase(Ease.InOutQuad));
        starSeq.InsertCallback(0.5f, () => 
        {
            _effectStars[index].gameObject.SetActive(false);

            if (onComplete != null)
                onComplete();
        });
        starSeq.AppendInterval(0.3f);
        starSeq.OnComplete(() => 
        {
            _effects[index].gameObject.SetActive(false);
        });
    }

    private void SendStageStartEvent()
    {
        // The stage name uses the one-based level number, unlike the zero-based index in the
        // hint's coin record.
        DWATTHelper.startStageEvent(string.Format("{0}_{1}", Package.Name, level.Index + 1));
    }

    private void SendStageEndEvent(bool isClear)
    {
        // Reports how many stars remain when the stage ends, whether cleared or left.
        DWATTHelper.endStageEvent(isClear, starCount);
    }
}
