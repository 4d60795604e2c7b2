using UnityEngine;

/// <summary>
/// One gear of a theme: its teeth count, its sprites on the board and the fixed ones of the theme list.
/// </summary>
[System.Serializable]
public class GearInfo
{
    [SerializeField] int _teethCount;
    [SerializeField] Sprite _frontSprite;
    [SerializeField] Sprite _backSprite;
    [SerializeField] Sprite _shadowSprite;
    [SerializeField] Sprite _overSprite;
    [SerializeField] Sprite _frontSpriteFix;
    [SerializeField] Sprite _backSpriteFix;
    [SerializeField] Sprite _shadowSpriteFix;
    [SerializeField] Sprite _overSpriteFix;

    public int TeethCount { get { return _teethCount; } }
    public Sprite FrontSprite { get { return _frontSprite; } }
    public Sprite BackSprite { get { return _backSprite; } }
    public Sprite ShadowSprite { get { return _shadowSprite; } }
    public Sprite OverSprite { get { return _overSprite; } }
    public Sprite FrontSpriteFix { get { return _frontSpriteFix; } }
    public Sprite BackSpriteFix { get { return _backSpriteFix; } }
    public Sprite ShadowSpriteFix { get { return _shadowSpriteFix; } }
    public Sprite OverSpriteFix { get { return _overSpriteFix; } }
}
