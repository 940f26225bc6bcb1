/*
 * Sound asset with candidate clips, a looping flag, a volume and a pitch range; the audio manager
 * reads these for each play.
 */
using System;
using UnityEngine;

[CreateAssetMenu(fileName = "AudioBlock.asset", menuName = "Audio Block", order = 100)]
public class AudioBlock : ScriptableObject
{
	[SerializeField]
	private string[] _tags;

	[SerializeField]
	private AudioClip[] _clips;

	[SerializeField]
	private bool _looping;

	[Range(0f, 1f)]
	[SerializeField]
	private float _volume = 1f;

	[Range(0f, 2f)]
	[SerializeField]
	private float _pitchShiftMin = 1f;

	[Range(0f, 2f)]
	[SerializeField]
	private float _pitchShiftMax = 1f;

	/// <summary>
	/// Clamped again here, so values written outside the inspector range still give 0..1.
	/// </summary>
	public float Volume
	{
		get
		{
			return Mathf.Clamp(_volume, 0f, 1f);
		}
	}

	/// <summary>
	/// Min and max are not checked against each other here; the audio manager handles min above
	/// max.
	/// </summary>
	public float PitchShiftMin
	{
		get
		{
			return _pitchShiftMin;
		}
	}

	public float PitchShiftMax
	{
		get
		{
			return _pitchShiftMax;
		}
	}

	public AudioClip[] Clips
	{
		get
		{
			return _clips;
		}
	}

	public bool Looping
	{
		get
		{
			return _looping;
		}
	}
}
