/*
 * Describes one selectable theme: its index, one of six kinds, how it is obtained (free, video,
 * coin or in-app purchase) and its worth, plus inspector-filled GearInfo and AxisInfo arrays.
 * Those arrays are exposed only through lazily built read-only wrappers.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using UnityEngine;

[System.Serializable]
public class ThemeInfo
{
    public enum TYPE
    {
        CLASSIC,
        COLOR,
        COOKIE,
        EMOJI,
        METAL,
        PIZZA,
    }

    public enum METHOD
    {
        FREE,
        VIDEO,
        COIN,
        IAP
    }

    [SerializeField]
    int _index;
    [SerializeField]
    TYPE _type;
    [SerializeField]
    METHOD _method;
    [SerializeField]
    float _worth;
    [SerializeField]
    GearInfo[] _gearInfos;
    /// <summary>
    /// Runtime cache, not serialized, filled on the first read of GearInfos.
    /// </summary>
    ReadOnlyCollection<GearInfo> gearInfos;
    [SerializeField]
    AxisInfo[] _axisInfos;
    ReadOnlyCollection<AxisInfo> axisInfos;

    public int Index
    {
        get
        {
            return _index;
        }
    }

    public TYPE Type
    {
        get
        {
            return _type;
        }
    }
    public METHOD Method
    {
        get
        {
            return _method;
        }
    }
    public float Worth
    {
        get
        {
            return _worth;
        }
    }
    public ReadOnlyCollection<GearInfo> GearInfos
    {
        get
        {
            // Wrapped once and cached; the wrapper views the serialized array rather than copying
            // it, so element changes show through, while a null array makes AsReadOnly throw.
            if (gearInfos == null) {
                gearInfos = System.Array.AsReadOnly<GearInfo>(_gearInfos);
            }
            return gearInfos;
        }
    }

    public ReadOnlyCollection<AxisInfo> AxisInfos
    {
        get
        {
            // Same lazy, cached wrapping as GearInfos, over the axis array.
            if (axisInfos == null) {
                axisInfos = System.Array.AsReadOnly<AxisInfo>(_axisInfos);
            }
            return axisInfos;
        }
    }
}
