/*
 * Runs one puzzle level: each axis on the board expects a teeth count from the level data, and
 * gears picked from the inventory are placed strictly in order, each accepted gear filling the
 * next empty axis. LoadLevel and Retry reset the board, refill the inventory, and move to
 * WAIT_INPUT when the inventory's show animation completes. A fitting pick or a flexible use goes
 * through Place, which raises progress and sets CLEAR once every axis is filled. State, progress,
 * flexible counts and button clicks are reported through events for the page to act on.
 */
using System;
using System.Collections.Generic;
using Alpha;
using PriveLio;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The puzzle: gears picked from the inventory fill the board's axes in order from the motor, and the
/// level is clear when every axis holds its gear. PlayPage follows it through its events.
/// </summary>
public class GameManager : MonoBehaviour, IInventoryListener
{
    public enum STATE
    {
        PREPARE,
        WAIT_INPUT,
        PAUSE,
        CLEAR,
    }

    [SerializeField]
    private Inventory _inventory;

    [SerializeField]
    private Image[] _axes;

    [SerializeField]
    private RectTransform _hint;

    [SerializeField]
    private GameObject _giftButton;

    [SerializeField]
    private GameObject _adOffButton;

    [SerializeField]
    private TurnOffADTimer _adTimer;

    private LevelData _level;

    // Teeth counts of the gears on the axes, from the motor on.
    private List<int> _placed = new List<int>();

    /// <summary>
    /// Starts at PREPARE, the enum's zero value; the setter raises OnChangeState only when the
    /// value really changes.
    /// </summary>
    private STATE _state;

    /// <summary>
    /// Read back by Resume; a second Pause while already paused stores PAUSE here, so the next
    /// Resume stays in PAUSE.
    /// </summary>
    private STATE _stateBeforePause;

    public event Action OnLoadLevel;
    public event Action<STATE, STATE> OnChangeState;
    public event Action<float> OnChangeProgressEvent;
    public event Action<int> OnChangeFlexibleCountEvent;
    public event Action OnClickThemeEvent;
    public event Action OnClickCoinEvent;
    public event Action OnClickGiftEvent;
    public event Action OnClickAdOffEvent;

    public STATE State
    {
        get { return _state; }
        private set
        {
            if (_state == value)
                return;

            STATE prev = _state;
            _state = value;
            if (OnChangeState != null)
                OnChangeState(prev, value);
        }
    }

    public float BannerHeight { get; set; }

    public Bounds ToolBarBounds { get; set; }

    public int FlexibleCount { get; private set; }

    private bool IsFull
    {
        // With 3 gears on a 3-axis level the board is full; NextTeeth indexes Axes by the placed
        // count, so it may be read only while the board is not full.
        get { return _placed.Count == _level.Axes.Count; }
    }

    // Teeth count of the next empty axis.
    private int NextTeeth
    {
        get { return _level.Axes[_placed.Count]; }
    }

    public void LoadLevel(LevelData level, bool isEditorMode)
    {
        _level = level;
        // PREPARE blocks picks and flexible use until the inventory has finished showing.
        State = STATE.PREPARE;

        _inventory.Initialize(this);
        ResetBoard(OnLoadLevel);
    }

    public void Retry()
    {
        ResetBoard(null);
    }

    public void OnSelectItem(int teethCount)
    {
        // Only the gear that fits the next axis is placed; any other goes back to the inventory.
        if (State != STATE.WAIT_INPUT || teethCount != NextTeeth)
        {
            // A pick made before play, while paused, after clear, or of the wrong size goes back
            // to the inventory through AddGear, so no gear is lost.
            _inventory.AddGear(teethCount);
            return;
        }

        Place(teethCount);
    }

    public void OnClickFlexible()
    {
        // A flexible use places exactly the gear the next axis needs, at the cost of one count.
        if (State != STATE.WAIT_INPUT || FlexibleCount <= 0)
            return;

        FlexibleCount--;
        if (OnChangeFlexibleCountEvent != null)
            OnChangeFlexibleCountEvent(FlexibleCount);

        Place(NextTeeth);
    }

    public void UseHint()
    {
        // There is no hint once every axis is filled, since NextTeeth would read past the axes.
        if (IsFull)
            return;

        _hint.position = _inventory.GetGearPosition(NextTeeth);
        _hint.gameObject.SetActive(true);

        _inventory.Show(() =>
        {
            _inventory.Enabled = true;
        });
    }

    public void UseHelp()
    {
        // Help adds one fitting gear to the inventory; the player still has to pick it.
        if (!IsFull)
            _inventory.AddGear(NextTeeth);
    }

    public void Pause()
    {
        _stateBeforePause = State;
        State = STATE.PAUSE;
    }

    public void Resume()
    {
        State = _stateBeforePause;
    }

    public void ShowGift()
    {
        _giftButton.SetActive(true);
    }

    public void HideGift()
    {
        _giftButton.SetActive(false);
    }

    public bool IsVisiableGift()
    {
        return _giftButton.activeSelf;
    }

    public void OnClickGift()
    {
        if (OnClickGiftEvent != null)
            OnClickGiftEvent();
    }

    public void OnClickTheme()
    {
        if (OnClickThemeEvent != null)
            OnClickThemeEvent();
    }

    public void OnClickCoin()
    {
        if (OnClickCoinEvent != null)
            OnClickCoinEvent();
    }

    public void OnClickAdOff()
    {
        if (OnClickAdOffEvent != null)
            OnClickAdOffEvent();
    }

    public void Refresh()
    {
        _inventory.Refresh();
        ShowPlacedGears();
    }

    public void UpdateUI()
    {
        _inventory.UpdateCoins();

        // The ad-off button shows only with no adfree item and outside the one-day off window, and
        // the timer shows only inside that window.
        _adOffButton.SetActive(Wallet.GetItemCount("adfree") == 0 && !GameData.IsTurnOffAD);
        _adTimer.gameObject.SetActive(GameData.IsTurnOffAD);
    }

    private void ResetBoard(Action onLoadLevel)
    {
        _placed.Clear();
        // Axes past the level's count are hidden, and every sprite is cleared, so a retry starts
        // from an empty board.
        for (int i = 0; i < _axes.Length; i++)
        {
            _axes[i].gameObject.SetActive(i < _level.Axes.Count);
            _axes[i].sprite = null;
        }
        _hint.gameObject.SetActive(false);

        _inventory.ResetInventory(_level.Items);
        FlexibleCount = _level.FlexibleCount;

        // Retry passes null, so OnLoadLevel fires only from LoadLevel.
        if (onLoadLevel != null)
            onLoadLevel();
        if (OnChangeFlexibleCountEvent != null)
            OnChangeFlexibleCountEvent(FlexibleCount);
        FireProgress();

        // Play starts once the inventory is up.
        _inventory.Show(() =>
        {
            _inventory.Enabled = true;
            _inventory.EnabledHandle = true;
            State = STATE.WAIT_INPUT;
        });
    }

    private void Place(int teethCount)
    {
        // The gear is recorded before progress fires, so with 2 of 4 axes filled it reports 0.5.
        _placed.Add(teethCount);
        ShowPlacedGears();
        _hint.gameObject.SetActive(false);

        APSound.Play("gear");
        FireProgress();

        // CLEAR ends play, since OnSelectItem and OnClickFlexible both need WAIT_INPUT.
        if (IsFull)
            State = STATE.CLEAR;
    }

    private void ShowPlacedGears()
    {
        for (int i = 0; i < _placed.Count; i++)
        {
            _axes[i].sprite = GameSetting.GetGearInfo(_placed[i]).FrontSprite;
        }
    }

    private void FireProgress()
    {
        if (OnChangeProgressEvent != null)
            OnChangeProgressEvent(_placed.Count / (float)_level.Axes.Count);
    }
}
