using Alpha;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Pooled gear button in the inventory, shown at its sprite's native size.
/// </summary>
[RequireComponent(typeof(Image))]
public class GearUI : APRecycleItem
{
    private RectTransform _rt;
    private GearInfo _info;
    private IInventoryItemListener _listener;

    public int TeethCount
    {
        get { return _info.TeethCount; }
    }

    public RectTransform RT
    {
        get
        {
            if (_rt == null)
                _rt = GetComponent<RectTransform>();
            return _rt;
        }
    }

    public void ResetGearUI(IInventoryItemListener listener, GearInfo info)
    {
        _listener = listener;
        _info = info;

        Refresh();
    }

    /// <summary>
    /// Takes the sprite of the current theme's gear with the same teeth count.
    /// </summary>
    public void Refresh()
    {
        _info = GameSetting.GetGearInfo(_info.TeethCount);

        Image image = GetComponent<Image>();
        image.sprite = _info.FrontSprite;
        image.SetNativeSize();
    }

    public void OnClick()
    {
        if (_listener != null)
            _listener.OnSelectItem(this);
    }
}
