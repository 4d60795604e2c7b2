/*
 * Serializable data set in the Unity inspector: LampInfo keeps four per-lamp values with defaults
 * and exposes them read-only, and LampSet groups several LampInfo entries into one array that its
 * getter returns directly.
 */
using UnityEngine;

[System.Serializable]
public class LampInfo
{
	[SerializeField]
	float _scale = 1.0f;

	[SerializeField]
	int _step = 3;

	[SerializeField]
	float _lightScale = 1.0f;

	[SerializeField]
	float _glowScale = 1.0f;

	public float Scale
	{
		get
		{
			return _scale;
		}
	}

	public int Step
	{
		get
		{
			return _step;
		}
	}

	public float LightScale
	{
		get
		{
			return _lightScale;
		}
	}

	public float GlowScale
	{
		get
		{
			return _glowScale;
		}
	}
}

[System.Serializable]
public class LampSet
{
	[SerializeField]
	LampInfo[] _lampInfos;

	public LampInfo[] LampInfos
	{
		get
		{
			return _lampInfos;
		}
	}
}
