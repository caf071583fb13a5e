/*
 * Static entry points for voice playback: each resolves a VOICE entry by key or name, multiplies
 * the caller's volume by the entry's own volume and hands the clip to SoundPlayer. PlayOneShot
 * uses the shared one-shot source, Play makes a new VOICE object, and a missing entry returns
 * null.
 */
using UnityEngine;

namespace ElveVia
{
	/// <summary>
	/// VOICEプレイヤ
	/// </summary>
	public class VOICEPlayer : CMNBehaviour
	{
		public static SoundObject PlayOneShot( AudioClip audioClip, float volume = 1.0f, float pitch = 1.0f )
		{
			return SoundPlayer.PlayOneShot( audioClip, volume, pitch );
		}
		
		public static SoundObject PlayOneShot( int key, float volume = 1.0f, float pitch = 1.0f )
		{
			SoundData data = SoundManager.GetSoundData( key, SoundType.VOICE );
			if( data != null )
			{
				// Example: a caller volume of 0.5 and an entry volume of 0.8 play at 0.4 before
				// SoundPlayer applies its global level.
				volume *= data.volume;
				return SoundPlayer.PlayOneShot( data.clip, volume );
			}

			return null;
		}

		public static SoundObject PlayOneShot( string name, float volume = 1.0f, float pitch = 1.0f )
		{
			SoundData data = SoundManager.GetSoundData( name, SoundType.VOICE );
			if( data != null )
			{
				volume *= data.volume;
				return SoundPlayer.PlayOneShot( data.clip, volume );
			}

			CMNDebug.Log( "missing sound " + name );
			return null;
		}

		/// <summary>
		/// VOICE再生
		/// </summary>
		/// <param name="name"></param>
		/// <param name="volume"></param>
		/// <param name="pitch"></param>
		/// <param name="loop"></param>
		/// <returns></returns>
		public static SoundObject Play( string name, float volume = 1.0f, float pitch = 1.0f, bool loop = false )
		{
			SoundData data = SoundManager.GetSoundData( name, SoundType.VOICE );
			if( data != null )
			{
				volume *= data.volume;
				// Each call creates a separate VOICE object, so voices overlap until StopAll.
				return SoundPlayer.PlayVoice( data.clip, volume, loop );
			}

			CMNDebug.Log( "missing sound " + name );
			return null;
		}
		
		public static void StopAll()
		{
			SoundPlayer.StopVoiceAll();
		}
	}
}
