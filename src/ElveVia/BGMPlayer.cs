/*
 * Static front end for background music: each Play overload resolves a clip, scales the requested
 * volume and hands it to SoundPlayer.PlayBGM, while IsPlaying and IsPlayingName read SoundPlayer's
 * current BGM state.
 */
using UnityEngine;
using ElveVia;

namespace ElveVia
{
	/// <summary>
	/// BGM音声再生
	/// </summary>
	public class BGMPlayer : CMNBehaviour
	{
		/// <summary>
		/// 音声再生中かどうか
		/// </summary>
		public static bool IsPlaying
		{
			get { return SoundPlayer.IsPlayingBGM; }
		}

		/// <summary>
		/// 再生
		/// </summary>
		public static SoundObject Play(AudioClip audioClip, bool loop=false, float volume = 1f, float pitch = 1f, float fadeOutTime = 1f)
		{
			// A raw clip has no entry volume, so only the global BGM volume is applied.
			volume *= SoundPlayer.BgmVolume;
			return SoundPlayer.PlayBGM(audioClip, loop, volume, pitch, fadeOutTime);
		}

		/// <summary>
		/// 再生
		/// </summary>
		public static SoundObject Play(int key, bool loop=false, float volume = 1f, float pitch = 1f, float fadeOutTime = 1f)
		{
			SoundData data = SoundManager.GetSoundData(key, SoundType.BGM);
			if (data != null)
			{
				// Example: volume 1, entry volume 0.5 and BgmVolume 0.8 give 0.4 passed to
				// PlayBGM.
				volume = volume * data.volume * SoundPlayer.BgmVolume;
				return SoundPlayer.PlayBGM(data.clip, loop, volume, pitch, fadeOutTime);
			}
			// An unknown key returns null without logging, unlike the SoundData overload below.
			return null;
		}

		/// <summary>
		/// 再生
		/// </summary>
		public static SoundObject Play(string name, bool loop=false, float volume = 1f, float pitch = 1f, float fadeOutTime = 1f)
		{
			SoundData data = SoundManager.GetSoundData(name, SoundType.BGM);
			if (data != null)
			{
				volume = volume * data.volume * SoundPlayer.BgmVolume;
				return SoundPlayer.PlayBGM(data.clip, loop, volume, pitch, fadeOutTime);
			}
			return null;
		}

		/// <summary>
		/// 再生
		/// </summary>
		public static SoundObject Play(SoundData data, bool loop=false, float volume = 1f, float pitch = 1f, float fadeOutTime = 1f)
		{
			if (data != null)
			{
				volume = volume * data.volume * SoundPlayer.BgmVolume;
				return SoundPlayer.PlayBGM(data.clip, loop, volume, pitch, fadeOutTime);
			}
			CMNDebug.Log("missin sound data");
			return null;
		}

		/// <summary>
		/// 現在再生しているBGMの名前と、指定した名前を比較
		/// </summary>
		public static bool IsPlayingName(string name)
		{
			// Returns false whenever no BGM is playing, even if the last BGM object still holds a
			// clip with that name.
			if (IsPlaying)
			{
				SoundObject obj = SoundPlayer.BgmObject;
				if (obj != null && obj.audio.clip != null)
				{
					// This compares the AudioClip's own name, not the SoundData name field used by
					// Play(string).
					return (obj.audio.clip.name == name);
				}
			}
			return false;
		}
	}
}
