/*
 * Makes a scroll arrow nudge 10 units away from its rest point each time it is enabled, bounce
 * back to anchored x 0 over 1 s, wait 2 s and repeat until disabled.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class InventoryArrow : MonoBehaviour
{
    private RectTransform _rt;

    private Sequence seq;

    public RectTransform RT
    {
        get
        {
            if(_rt == null)
            {
                _rt = GetComponent<RectTransform>();
            }
            return _rt;
        }
    }

    private void OnEnable()
    {
        Bounce();
    }

    private void OnDisable()
    {
        if(seq != null && seq.IsPlaying())
        {
            seq.Kill();
            seq = null;
        }
    }

    private void Bounce()
    {
        seq = DOTween.Sequence();

        // 뒤로 가도록
        if(RT.localScale.x < 0f)
        {
            Vector2 position = RT.anchoredPosition;
            position.x += 10;
            RT.anchoredPosition = position;
        }
        else
        {
            Vector2 position = RT.anchoredPosition;
            position.x -= 10;
            RT.anchoredPosition = position;

        }

        seq.Append(RT.DOAnchorPosX(0f, 1f).SetEase(Ease.OutBounce));
        seq.AppendInterval(2f);
        // Restarting from OnComplete keeps the loop going; OnDisable breaks it by killing the
        // sequence.
        seq.OnComplete(() =>
        {
            Bounce();
        });
    }
}
