using UnityEngine;

/// <summary>
/// One day's slot of a daily reward.
/// </summary>
public abstract class DayReward : MonoBehaviour
{
    public abstract bool IsReceived { get; set; }

    public abstract bool IsToday { get; set; }

    public abstract void ShowEffect();
}
