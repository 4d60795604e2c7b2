/*
 * Shows one progress lamp whose light and glow particles scale in proportion to a step value
 * between 0 and the LampInfo's Step count, swapping between on and off sprites. ResetLamp must run
 * first, because Value, MaxStep and the step scales all read the stored info. ChangeValue animates
 * or snaps to a new value, and Blink builds a pulse that LampManager places into its celebration
 * sequences.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Alpha;

public class Lamp : APRecycleItem
{
    [SerializeField] private Transform _particleLight;
    [SerializeField] private Transform _particleGlow;
    [SerializeField] private Sprite _onSprite;
    [SerializeField] private Sprite _offSprite;

    private RectTransform _rt;
    private Image _lampImage;

    private int _value;

    private float stepScaleLight;
    private float stepScaleGlow;

    private LampInfo info;


    public RectTransform RT
    {
        get
        {
            if (_rt == null)
                _rt = GetComponent<RectTransform>();
            return _rt;
        }
    }

    private Image LampImage
    {
        get
        {
            if (_lampImage == null)
                _lampImage = GetComponent<Image>();
            return _lampImage;
        }
    }

    public int Value
    {
        get { return _value; }
        // Clamps to 0..Step; e.g. with Step 4, setting 7 stores 4.
        private set { _value = Mathf.Clamp(value, 0, info.Step); }
    }

    public bool IsVisible
    {
        get { return _particleLight.gameObject.activeSelf; }
        set
        {
            _particleLight.gameObject.SetActive(value);
            _particleGlow.gameObject.SetActive(value);
        }
    }

    public int MaxStep
    {
        get { return info.Step; }
    }

    public void ResetLamp(LampInfo info, int value = 0)
    {
        this.info = info;

        RT.anchoredPosition = Vector2.zero;
        RT.localScale = Vector3.one * info.Scale;

        // Scale per step, so particle scale is this times Value; e.g. LightScale 2 and Step 4 give
        // 0.5 per step, 1.5 at value 3.
        stepScaleLight = info.LightScale / MaxStep;
        stepScaleGlow = info.GlowScale / MaxStep;

        LampImage.SetNativeSize();

        ChangeValue(value, 0f);
    }

    private Sequence valueSeq;
    public Sequence ChangeValue(int value, float duration)
    {
        // A running change is killed so a new one starts from the current scale.
        if (valueSeq != null && valueSeq.IsActive() && valueSeq.IsPlaying())
            valueSeq.Kill();

        int prevValue = Value;
        Value = value;
        // Reads back the clamped value so the later math uses what was actually stored.
        value = Value;

        int delta = Mathf.Abs(prevValue - value);

        float scaleLight = stepScaleLight * value;
        float scaleGlow = stepScaleGlow * value;

        // The given duration covers a swing across all steps, so it is scaled by the steps moved;
        // e.g. Step 4, from 1 to 3 with 1 s takes 0.5 s. No change gives 0 and takes the instant
        // branch.
        duration = (delta / (MaxStep * 1f)) * duration;
        if (duration > 0f)
        {
            valueSeq = DOTween.Sequence();
            valueSeq.Insert(0f, _particleLight.transform.DOScale(Vector3.one * scaleLight, duration).SetEase(Ease.InQuad));
            valueSeq.Insert(0f, _particleGlow.transform.DOScale(Vector3.one * scaleGlow, duration).SetEase(Ease.InQuad));
            // The on sprite appears when a rise starts, but the off sprite only after a fall to 0
            // finishes.
            valueSeq.OnStart(() =>
            {
                if(prevValue < value)
                {
                    LampImage.sprite = _onSprite;
                }
            });

            valueSeq.OnComplete(() =>
            {
                if (prevValue > value && value == 0)
                {
                    LampImage.sprite = _offSprite;
                    APSound.Play("light_off");
                }
                else if (value == info.Step)
                {
                    APSound.Play("light_on");
                }
            });

            return valueSeq;
        }
        else
        {
            _particleLight.transform.localScale = Vector3.one * scaleLight;
            _particleGlow.transform.localScale = Vector3.one * scaleGlow;

            if (prevValue < value)
            {
                LampImage.sprite = _onSprite;
            }
            else if (value == 0)
            {
                LampImage.sprite = _offSprite;
            }

            // With nothing animated there is no sequence to return, so callers must handle null.
            return null;
        }
    }

    public Sequence Blink(float duration, float outScale, float interval)
    {
        // Half the duration shrinks the particles to outScale, and the other half grows them back.
        float singleDuration = duration * 0.5f;
        Sequence seq = DOTween.Sequence();
        seq.Insert(0f, _particleLight.transform.DOScale(Vector3.one * outScale, singleDuration).SetEase(Ease.InQuad));
        seq.Insert(0f, _particleGlow.transform.DOScale(Vector3.one * outScale, singleDuration).SetEase(Ease.InQuad));
        if (interval > 0f)
        {
            // At outScale 0 the lamp looks fully off while held, so the off sprite is shown for
            // the interval and the on sprite restored after it.
            if(outScale == 0f)
            {
                seq.InsertCallback(singleDuration, () =>
                {
                    LampImage.sprite = _offSprite;
                });
            }
            seq.AppendInterval(interval);
            if (outScale == 0f)
            {
                seq.AppendCallback(() =>
                {
                    LampImage.sprite = _onSprite;
                });
            }
        }
        // The grow-back targets the info's full light and glow scales, not the scale for the
        // current Value.
        seq.Insert(interval + singleDuration, _particleLight.transform.DOScale(Vector3.one * info.LightScale, singleDuration).SetEase(Ease.InQuad));
        seq.Insert(interval + singleDuration, _particleGlow.transform.DOScale(Vector3.one * info.GlowScale, singleDuration).SetEase(Ease.InQuad));

        return seq;
    }
}
