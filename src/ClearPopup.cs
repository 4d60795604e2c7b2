/*
 * Level-clear popup: when it opens, it lights as many of its star objects as the Param's
 * StarCount, and each button closes it with a RESULT that reaches the opener's onClose. The reward
 * button first plays a rewarded video, and only when that completes does it add 10 coins, save the
 * wallet and close with REWARD.
 */
using Alpha;
using PriveLio;
using UnityEngine;

/// <summary>
/// Level clear: shows the stars, then goes on, retries, leaves, or gives 10 coins for a rewarded video
/// and goes on.
/// </summary>
public class ClearPopup : APPopupHandler
{
    public enum RESULT
    {
        NONE,
        REWARD,
        LEAVE,
        RETRY
    }

    public class Param
    {
        public int PrevStarCount { get; private set; }
        public int StarCount { get; private set; }

        public Param(int prevStarCount, int starCount)
        {
            PrevStarCount = prevStarCount;
            StarCount = starCount;
        }
    }

    [SerializeField]
    private GameObject[] _stars;

    public override void OnWillEnter(object param)
    {
        // The param must be a Param; any other type throws InvalidCastException, and null throws
        // when StarCount is read.
        Param p = (Param)param;
        for (int i = 0; i < _stars.Length; ++i)
        {
            // With StarCount 2 and seven stars, stars 0 and 1 show and the other five are hidden.
            _stars[i].SetActive(i < p.StarCount);
        }

        APSound.Play("popup_show");
    }

    public override void OnWillLeave()
    {
        APSound.Play("popup_hide");
    }

    public void OnClickNext()
    {
        APSound.Play("click");
        Hide(RESULT.NONE);
    }

    public void OnClickRetry()
    {
        APSound.Play("click");
        Hide(RESULT.RETRY);
    }

    public void OnClickLeave()
    {
        APSound.Play("click");
        Hide(RESULT.LEAVE);
    }

    public void OnClickReward()
    {
        APSound.Play("click");

        // The same amount as the store's video.
        Context.AdManager.ShowVideo("clear", (complete) =>
        {
            // A video that does not complete leaves the popup open and gives no coins.
            if (complete)
            {
                Wallet.Gain("coin", 10, "video_clear");
                Wallet.Save();

                Hide(RESULT.REWARD);
            }
        });
    }
}
