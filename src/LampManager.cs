/*
 * Places a row of pooled Lamp objects along the top of this transform and maps a 0..1 progress
 * onto their steps, filling lamps in order. Progress clamps and forwards to ChangeProgress, which
 * gives each lamp its share and chains their tweens into one sequence. Celebrate and Celebrate2
 * build blink shows from Lamp.Blink in the shared celebrateSeq, and FinishCelebrate jumps it to
 * its end.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using Alpha;

public class LampManager : MonoBehaviour
{
    [SerializeField, Range(0.1f, 3f)] private float _animationTime = 1f;
    private float _progress;

    /// <summary>
    /// -1 means the total step count must be recomputed; Clear sets it back.
    /// </summary>
    private int _maxCount = -1;

    private List<Lamp> _lamps = new List<Lamp>();

    public float AnimationTime { get { return _animationTime; } }

    // 0 ~ 1
    public float Progress
    {
        get
        {
            return _progress;
        }
        set
        {
            _progress = Mathf.Clamp01(value);
            ChangeProgress(_progress);
        }
    }

    public int MaxCount
    {
        get
        {
            if (_maxCount < 0)
            {
                _maxCount = 0;
                for (int i = 0; i < _lamps.Count; i++)
                {
                    _maxCount += _lamps[i].MaxStep;
                }
            }

            return _maxCount;
        }
    }

    public void ResetProgress(LampSet lampSet)
    {
        Clear();
        // Lamps are spaced evenly with a gap at each end; e.g. three lamps anchor at x 0.25, 0.5
        // and 0.75 on the top edge.
        float stepWidth = (1f / (lampSet.LampInfos.Length + 1));
        for (int i = 0; i < lampSet.LampInfos.Length; i++)
        {
            Lamp lamp = APPool.GetItem<Lamp>("Lamp", transform);
            lamp.RT.anchorMin = new Vector2(stepWidth * (i + 1), 1f);
            lamp.RT.anchorMax = lamp.RT.anchorMin;
            // Each lamp starts at value 0, although _progress keeps its previous number.
            lamp.ResetLamp(lampSet.LampInfos[i]);

            _lamps.Add(lamp);
        }
    }

    private void Clear()
    {
        for(int i = 0; i < _lamps.Count; i++)
        {
            APPool.Abandon(_lamps[i]);
        }
        _lamps.Clear();
        _maxCount = -1;
    }

    private Sequence progressSeq;
    private void ChangeProgress(float progress)
    {

        if (progressSeq != null && progressSeq.IsActive() && progressSeq.IsPlaying())
            progressSeq.Kill();

        // Truncates to whole steps; e.g. MaxCount 9 at progress 0.5 gives 4.
        int totalScore = (int)(MaxCount * progress);

        int currentTotalScore = 0;
        for (int i = 0; i < _lamps.Count; i++)
        {
            currentTotalScore += _lamps[i].Value;
        }

        int deltaScore = totalScore - currentTotalScore;
        // Time per step so the whole change lasts about _animationTime; e.g. 1 s over a 4-step
        // change is 0.25 s per step.
        float lampDuration = _animationTime / Mathf.Abs(deltaScore);

        List<Tween> tweens = new List<Tween>();
        for (int i = 0; i < _lamps.Count; i++)
        {
            // Fills lamps from the first: with steps 3, 3, 3 and a score of 4 the lamps get 3, 1
            // and 0.
            int value = Mathf.Clamp(totalScore, 0, _lamps[i].MaxStep);

            // The duration passed in is steps moved times lampDuration, and ChangeValue then
            // scales it again by steps moved over MaxStep.
            Tween tween = _lamps[i].ChangeValue(value, Mathf.Abs(_lamps[i].Value - value) * lampDuration);
            if(tween != null)
            {
                tweens.Add(tween);
            }
            totalScore -= value;
        }

        // 누적된 Tween 순차대로 보여줌
        progressSeq = DOTween.Sequence();
        // A rise plays lamp tweens from first to last, and a fall plays them from last to first.
        if ((int)(MaxCount * progress) > currentTotalScore)
        {
            for (int i = 0; i < tweens.Count; i++)
            {
                progressSeq.Append(tweens[i]);
            }
        }
        else
        {
            for (int i = tweens.Count - 1; i >= 0; i--)
            {
                progressSeq.Append(tweens[i]);
            }
        }
    }

    private Sequence celebrateSeq;
    public void Celebrate(float delay, System.Action callback)
    {
        // A celebration still running is stopped first, so its OnComplete cannot clear the new one.
        if (celebrateSeq != null && celebrateSeq.IsActive())
            celebrateSeq.Kill();
        celebrateSeq = DOTween.Sequence();

        celebrateSeq.InsertCallback(delay, () =>
        {
            APSound.Play("clapping");
        });

        for (int i = 0; i < _lamps.Count; i++)
        {
            float interval = delay;
            Lamp lamp = _lamps[i];
            for (int j = 0; j < 4; j++)
            {
                // Each lamp blinks four times, 0.3 s apart, and each lamp starts 0.1 s after the
                // one before, giving a ripple along the row.
                celebrateSeq.Insert(interval + (i * 0.1f), lamp.Blink(0.3f, 0.3f, 0f));
                interval += 0.3f;
            }
        }

        // The finale starts once every ripple blink has ended.
        float startDuration = celebrateSeq.Duration(true);
        for (int i = 0; i < _lamps.Count; i++)
        {
            Lamp lamp = _lamps[i];
            celebrateSeq.Insert(startDuration, lamp.Blink(0.2f, 0.3f, 0f));
            // Ends with a blink to 0 held 0.2 s, so every lamp briefly shows its off sprite.
            celebrateSeq.Insert(startDuration + 0.2f, lamp.Blink(0.2f, 0f, 0.2f));
        }
        celebrateSeq.AppendInterval(0.3f);
        celebrateSeq.OnComplete(() =>
        {
            if (callback != null)
                callback();
            // Clearing the field lets FinishCelebrate return early once the show is over.
            celebrateSeq = null;
        });
    }

    public void Celebrate2(float delay, System.Action onAfterDelay, System.Action onComplete)
    {
        if (celebrateSeq != null && celebrateSeq.IsActive())
            celebrateSeq.Kill();
        celebrateSeq = DOTween.Sequence();

        celebrateSeq.InsertCallback(delay, () =>
        {
            // onAfterDelay fires at the same moment as the clapping sound.
            if (onAfterDelay != null)
                onAfterDelay();

            APSound.Play("clapping");
        });

        for (int i = 0; i < _lamps.Count; i++)
        {
            float interval = delay;
            Lamp lamp = _lamps[i];
            // Even and odd lamps get different blink timings so they alternate, and all of them
            // end with the shared blink out at delay plus 2.5 s.
            if (i % 2 == 0)
            {
                celebrateSeq.Insert(interval, lamp.Blink(0.2f, 0.3f, 0.2f));
                celebrateSeq.Insert(interval + 0.6f, lamp.Blink(0.2f, 0.3f, 0.2f));
                celebrateSeq.Insert(interval + 1.1f, lamp.Blink(0.2f, 0.3f, 0f));
                celebrateSeq.Insert(interval + 1.3f, lamp.Blink(0.2f, 0.3f, 0f));
                celebrateSeq.Insert(interval + 1.5f, lamp.Blink(0.2f, 0.3f, 0f));
                celebrateSeq.Insert(interval + 1.9f, lamp.Blink(0.2f, 0.3f, 0.2f));
            }
            else
            {
                celebrateSeq.Insert(interval + 0.3f, lamp.Blink(0.2f, 0.3f, 0.2f));
                celebrateSeq.Insert(interval + 1f, lamp.Blink(0.2f, 0.3f, 0f));
                celebrateSeq.Insert(interval + 1.2f, lamp.Blink(0.2f, 0.3f, 0f));
                celebrateSeq.Insert(interval + 1.4f, lamp.Blink(0.2f, 0.3f, 0f));
            }
            celebrateSeq.Insert(interval + 2.5f, lamp.Blink(0.2f, 0f, 0.25f));
        }
        celebrateSeq.AppendInterval(0.3f);
        celebrateSeq.OnComplete(() =>
        {
            if (onComplete != null)
                onComplete();
            celebrateSeq = null;
        });
    }

    public void FinishCelebrate()
    {
        if (celebrateSeq == null)
            return;

        // Only a show that is still running is jumped to its end.
        if(celebrateSeq.IsActive() && celebrateSeq.IsPlaying())
            celebrateSeq.Complete();
    }
}
