/*
 * Defines the serializable sound entry (clip, lookup name, volume, key) and a static sound-effect
 * front end that resolves entries by key or name, scales by the entry volume and forwards to
 * SoundPlayer.
 */
using UnityEngine;
using ElveVia;

namespace ElveVia
{
	/// <summary>
	/// 音データの設定
	/// </summary>
	[System.Serializable]
	public class SoundData
	{
		public AudioClip	clip;

		public string	name = string.Empty;

		[FloatClamp(0f, 1f, true)]
		public float	volume = 1f;

		public int key = -1;

		/// <summary>
		/// Copy constructor; the new entry refers to the same AudioClip as the source entry.
		/// </summary>
		public SoundData(SoundData data)
		{
			this.clip		= data.clip;
			this.name		= data.name;
			this.volume		= data.volume;
			this.key		= data.key;
		}
	}

	/// <summary>
	/// SE音声再生
	/// </summary>
	public class SEPlayer : CMNBehaviour
	{
		/// <summary>
		/// 再生
		/// </summary>
		public static SoundObject PlayOneShot(AudioClip audioClip, float volume = 1f, float pitch = 1f)
		{
			return SoundPlayer.PlayOneShot(audioClip, volume, pitch);
		}

		/// <summary>
		/// 再生
		/// </summary>
		public static SoundObject PlayOneShot(int key, float volume = 1f, float pitch = 1f)
		{
			SoundData	data	= SoundManager.GetSoundData(key, SoundType.SE);
			if(data != null) {
				// Unlike BGMPlayer, no global volume is multiplied in here; only the entry's own
				// volume scales the caller's.
				volume *= data.volume;
				return SoundPlayer.PlayOneShot(data.clip, volume, pitch);
			}
			// An unknown key returns null silently; the name overloads log a warning instead.
			return null;
		}

		/// <summary>
		/// 再生
		/// </summary>
		public static SoundObject PlayOneShot(string name, float volume = 1f, float pitch = 1f)
		{
			SoundData	data	= SoundManager.GetSoundData(name, SoundType.SE);
			if(data != null) {
				volume *= data.volume;
				return SoundPlayer.PlayOneShot(data.clip, volume, pitch);
			}
			CMNDebug.LogWarning("missing sound [ "+name+" ]");
			return null;
		}

		/// <summary>
		/// 再生
		/// </summary>
		public static SoundObject Play(string name, float volume = 1f, float pitch = 1f, bool loop = false)
		{
			SoundData	data	= SoundManager.GetSoundData(name, SoundType.SE);
			if(data != null) {
				volume *= data.volume;
				// This is the only overload that can loop; it goes through PlaySe instead of
				// PlayOneShot.
				return SoundPlayer.PlaySe(data.clip, volume, loop, 128);
			}
			CMNDebug.LogWarning("missing sound [ "+name+" ]");
			return null;
		}

		/// <summary>
		/// サウンドの停止
		/// </summary>
		public static void StopAll()
		{
			SoundPlayer.StopSeAll();
		}
	}
}
