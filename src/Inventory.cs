/*
 * Drives a collapsible, horizontally scrolling inventory bar of gear items. ResetInventory or
 * UpdateInventory fills the gears list from InventoryData through APPool, and Rearrange then sorts
 * them, centres them with two buffer spacers and sets the scroll arrows and count text. Show and
 * Hide tween the bar's height between 0 and 310, and the IsShown/IsHided checks test for those
 * heights. A selected gear comes back through OnSelectItem, which passes its teeth count to the
 * IInventoryListener set by Initialize.
 */
using Alpha;
using PriveLio;
using DG.Tweening;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class Inventory : MonoBehaviour, IInventoryItemListener
{
    [SerializeField] private Image handleArrow;
    [SerializeField] private Image arrowLeft;
    [SerializeField] private Image arrowRight;
    [SerializeField] private Text itemCountText;
    [SerializeField] private Text coinCountText;
    [SerializeField] private RectTransform bufferLeft;
    [SerializeField] private RectTransform bufferRight;

    [SerializeField] private float offsetHeight;

    private RectTransform _rt;
    private ScrollRect _sr;
    private HorizontalLayoutGroup _hlg;

    private Tween showTween;
    private Tween hideTween;

    private IList<InventoryData> _items;
    private List<GearUI> gears = new List<GearUI>(); // 인벤토리에 있는 기어들

    private IInventoryListener _listener;

    public RectTransform RT
    {
        get
        {
            if (_rt == null)
            {
                _rt = GetComponent<RectTransform>();
            }
            return _rt;
        }
    }

    public ScrollRect SR
    {
        get
        {
            if(_sr == null)
            {
                _sr = GetComponent<ScrollRect>();
            }
            return _sr;
        }
    }

    private HorizontalLayoutGroup HLG
    {
        get
        {
            if(_hlg == null)
            {
                _hlg = SR.content.GetComponent<HorizontalLayoutGroup>();
            }
            return _hlg;
        }
    }

    public bool Enabled
    {
        get { return SR.enabled; }
        set { SR.enabled = value; }
    }

    public bool IsShown
    {
        // True only near the 310 height that Show targets, so mid-tween heights are neither shown
        // nor hidden.
        get { return !IsTweeningHide && (RT.rect.height > 309f && RT.rect.height < 311f); }
    }
    public bool IsHided
    {
        get { return !IsTweeningShow && (RT.rect.height > -1f && RT.rect.height < 1f); }
    }

    public bool EnabledHandle { get; set; }
    public bool IsManualHided { get; private set; }

    public bool IsTweeningShow { get { return showTween != null && showTween.IsActive() && showTween.IsPlaying(); } }
    public bool IsTweeningHide { get { return hideTween != null && hideTween.IsActive() && hideTween.IsPlaying(); } }
    public bool IsTweening { get { return IsTweeningShow || IsTweeningHide; } }

    public int ItemCount { get { return gears.Count; } }

    /// <summary>
    /// Waits until the end of the first frame so Rearrange reads laid-out rect widths.
    /// </summary>
    private System.Collections.IEnumerator Start()
    {
        yield return new WaitForEndOfFrame();
        Rearrange();
    }

    private void OnEnable()
    {
        // Paired with OnDisable so the arrow update runs only while the component is enabled.
        SR.onValueChanged.AddListener(OnValueChanged);
    }

    private void OnDisable()
    {
        SR.onValueChanged.RemoveListener(OnValueChanged);
    }

    /// <summary>
    /// Removes the gear, reports its teeth count to the listener, hands it to APPool.Abandon,
    /// re-lays out the bar, then pulses the count text.
    /// </summary>
    public void OnSelectItem(GearUI gearUI)
    {
        gears.Remove(gearUI);

        if(_listener != null)
            _listener.OnSelectItem(gearUI.TeethCount);

        APPool.Abandon(gearUI);

        Rearrange();

        // Kills any pulse still running and resets the scale so repeated picks always start from
        // 1. The yoyo with two loops grows to 1.5 and back over 0.4 s.
        DOTween.Kill(itemCountText.transform);
        itemCountText.transform.localScale = Vector3.one;
        itemCountText.transform.DOScale(Vector3.one * 1.5f, 0.2f).SetLoops(2, LoopType.Yoyo).SetEase(Ease.InOutQuad);
    }

    /// <summary>
    /// Works only after EnabledHandle is set, since ResetInventory clears it. Hide turns scrolling
    /// off; the Show branch turns it back on only when the open tween finishes.
    /// </summary>
    public void OnClickHanndle()
    {
        if (!EnabledHandle)
            return;

        if (IsShown)
        {
            Hide();
            IsManualHided = true;
        }
        else if (IsHided)
        {
            Show(() =>
            {
                Enabled = true;
            });
        }
        else
        {
            // Reached while a tween is running, because the height then matches neither state.
            Debug.LogError("Inventory : Unknown State");
        }
    }

    public void Initialize(IInventoryListener listener)
    {
        _listener = listener;
    }

    /// <summary>
    /// Leaves the bar collapsed, unscrollable and with its handle locked, so a caller must open it
    /// and enable the handle afterwards.
    /// </summary>
    public void ResetInventory(IList<InventoryData> items)
    {
        _items = items;

        Enabled = false;
        EnabledHandle = false;
        IsManualHided = false;

        handleArrow.transform.localScale = Vector3.one;      
        RT.sizeDelta = Vector2.zero;

        UpdateInventory(_items);
    }

    public void Show()
    {
        Show(0.3f, null);
    }
    public void Show(float duration)
    {
        Show(duration, null);
    }
    public void Show(Action onComplete)
    {
        Show(0.3f, onComplete);
    }
    public void Show(float duration, Action onComplete)
    {
        // An open or opening bar is left alone, and a closing tween is killed so the two tweens
        // never fight over sizeDelta.
        if (IsShown || IsTweeningShow)
            return;

        if (IsTweeningHide)
            hideTween.Kill();

        if (duration > 0f)
        {
            showTween = RT.DOSizeDelta(new Vector2(0f, 310f), duration).OnComplete(() =>
            {
                IsManualHided = false;                
                // A y scale of -1 flips the handle arrow to point the other way while the bar is
                // open.
                handleArrow.transform.localScale = new Vector3(1f, -1f, 1f);
                if (onComplete != null)
                    onComplete();
            });

            APSound.Play("inventory");

        }
        else
        {
            // A zero or negative duration applies the end state at once and runs onComplete
            // synchronously, with no sound.
            RT.sizeDelta = new Vector2(0f, 310f);
            IsManualHided = false;            
            handleArrow.transform.localScale = new Vector3(1f, -1f, 1f);
            if (onComplete != null)
                onComplete();
        }
    }

    public void Hide()
    {
        Hide(0.3f, null);
    }
    public void Hide(float duration)
    {
        Hide(duration, null);
    }
    public void Hide(Action onComplete)
    {
        Hide(0.3f, onComplete);
    }
    public void Hide(float duration, Action onComplete)
    {
        if (IsHided || IsTweeningHide)
            return;

        // Scrolling stops at the start of the hide, not at its end.
        SR.enabled = false;

        if (IsTweeningShow)
            showTween.Kill();

        if (duration > 0f)
        {
            hideTween = RT.DOSizeDelta(Vector2.zero, duration).OnComplete(() =>
            {
                handleArrow.transform.localScale = Vector3.one;
                if (onComplete != null)
                    onComplete();
            });
            APSound.Play("inventory");
        }
        else
        {
            RT.sizeDelta = Vector2.zero;
            handleArrow.transform.localScale = Vector3.one;
            if (onComplete != null)
                onComplete();
        }
    }

    public void AddGear(int teethCount)
    {
        AddGear(GameSetting.GetGearInfo(teethCount));
        Rearrange();

        DOTween.Kill(itemCountText.transform);
        itemCountText.transform.localScale = Vector3.one;
        itemCountText.transform.DOScale(Vector3.one * 1.5f, 0.2f).SetLoops(2, LoopType.Yoyo).SetEase(Ease.InOutQuad);
    }

    /// <summary>
    /// Returns the first gear with that teeth count, shifted right by its x extent; if none matches
    /// the result is Vector3.zero.
    /// </summary>
    public Vector3 GetGearPosition(int teethCount)
    {
        Vector3 position = Vector3.zero;

        for(int i = 0; i < gears.Count; i++)
        {
            if(gears[i].TeethCount == teethCount)
            {
                position = gears[i].RT.position;
                position.x += gears[i].RT.GetBounds().extents.x;
                break;
            }
        }

        return position;
    }
    
    public void Clear()
    {
        // Does not call Rearrange, so the buffers, arrows and count text stay stale until a caller
        // does.
        for(int i = 0; i < gears.Count; i++)
        {
            APPool.Abandon(gears[i]);
        }
        gears.Clear();
    }

    public void Refresh()
    {
        for(int i = 0; i < gears.Count; i++)
        {
            gears[i].Refresh();
        }
    }

    public void UpdateCoins()
    {
        coinCountText.text = Wallet.GetItemCount("coin").ToString();
    }

    private void OnValueChanged(Vector2 value)
    {
        // 드래그해서 움직일 수 있으면서
        if(SR.content.rect.width > RT.rect.width)
        {
            // Content at x 0 is the left end, so the left arrow hides within 1 unit of it.
            if(SR.content.anchoredPosition.x > -1f)
            {
                arrowLeft.gameObject.SetActive(false);
            }
            else
            {
                arrowLeft.gameObject.SetActive(true);
            }


            // The right end is at viewport width minus content width; e.g. 1000 and 1500 give
            // -500, so the arrow hides once x drops below -499.
            if (SR.content.anchoredPosition.x < RT.rect.width - SR.content.rect.width + 1f)
            {
                arrowRight.gameObject.SetActive(false);
            }
            else
            {
                arrowRight.gameObject.SetActive(true);
            }
        }
    }

    private void UpdateInventory(IList<InventoryData> items)
    {
        Clear();

        for(int i = 0; i < items.Count; i++)
        {
            GearInfo info = GameSetting.GetGearInfo(items[i].TeethCount);

            // 아이템 갯수
            for (int j = 0; j < items[i].PossessionCount; j++)
            {
                AddGear(info);
            }
        }

        Rearrange();
    }

    private void AddGear(GearInfo info)
    {
        // Each gear is parented under the scroll content, so the layout group places it.
        GearUI gearUI = APPool.GetItem<GearUI>("GearUI", SR.content);
        gearUI.ResetGearUI(this, info);
        gears.Add(gearUI);
    }

    private void Rearrange()
    {
        // 인벤토리 아이템 정렬
        gears.Sort((GearUI a, GearUI b) =>
        {
            if (a.TeethCount > b.TeethCount)
                return -1;
            else if (a.TeethCount < b.TeethCount)
                return 1;
            return 0;
        });

        // Estimates the content width: padding, one spacing more than the gear count, plus each
        // gear's width.
        float totalWidth = HLG.padding.left + HLG.padding.right + HLG.spacing * (gears.Count + 1);
        for(int i = 0; i < gears.Count; i++)
        {
            // Gears take sibling indices from 4 up, after the content's first four children, and
            // bufferRight is placed straight after the last gear.
            gears[i].transform.SetSiblingIndex(4 + i);
            totalWidth += gears[i].RT.rect.width;
        }

        bufferRight.SetSiblingIndex(gears.Count + 4);


        if(totalWidth < RT.rect.width)
        {
            // Leftover width is split between both buffers to centre the gears; e.g. 1000 wide
            // with 600 used gives two 200-wide buffers.
            bufferLeft.sizeDelta = new Vector2(RT.rect.width - totalWidth, 0f) * 0.5f;
        }
        else
        {
            bufferLeft.sizeDelta = Vector2.zero;
        }
        bufferRight.sizeDelta = bufferLeft.sizeDelta;

        // Rebuild
        LayoutRebuilder.ForceRebuildLayoutImmediate(SR.content);
        // Rebuilding first makes content width current for the arrow check, and the scroll resets
        // to the left end, which is why the left arrow is simply hidden.
        SR.content.anchoredPosition = Vector2.zero;

        // Left Arrow
        arrowLeft.gameObject.SetActive(false);

        // Right Arrow
        if (SR.content.rect.width > RT.rect.width)
        {
            arrowRight.gameObject.SetActive(true);
        }
        else
        {
            arrowRight.gameObject.SetActive(false);
        }

        itemCountText.text = gears.Count.ToString();
    }
}
