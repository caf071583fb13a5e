/*
 * Voice list that registers one serialized system voice set and forwards play calls with a fixed
 * first argument of 0.
 */
using System;
using UnityEngine;
using ElveVia;

/// <summary>
/// システム用音リスト。呼び出し元共通。
/// </summary>
[RequireComponent(typeof(AudioSource))]
[ComponentOrder(typeof(AudioSource))]
public class AppVoiceList : CmnVoiceList
{
	/// <summary>
	/// システムボイスタイプ
	/// </summary>
	public enum EVoiceType
	{
		eSystem,
	}

	[Serializable]
	public class AppVoiceInfo : CmnVoiceList.VoiceInfo
	{
	}

	/// <summary>
	/// システム音
	/// </summary>
	[DisplayName("システムボイス")]   public AppVoiceInfo m_SystemArray;

	public override void Awake()
	{
		base.Awake();

		// m_SystemArray is the only set added here, after the base Awake.
		Add(m_SystemArray);
	}

	public bool IsPlaing()
	{
		return isPlaying;
	}

	public void StopVoice()
	{
		Stop();
	}

	public int Play(int no = -1, float volume = 1.0f, Action func = null)
	{
		// Both overloads pass 0 as the first argument; no defaults to -1.
		return base.Play(0, no, volume, func);
	}

	public int Play(string nm, float volume = 1.0f, Action func = null)
	{
		return base.Play(0, nm, volume, func);
	}
}
