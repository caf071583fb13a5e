/*
 * Plays sound-effect entries configured in the inspector when an index is passed to Play, sending
 * looping entries and one-shots through SEPlayer by name.
 */
using UnityEngine;
using System;

namespace ElveVia
{
	/// <summary>
	/// アニメーションから再生するサウンド
	/// </summary>
	public class AnimationSound : CMNBehaviour {
		[Serializable]
		public class SoundData
		{
			[HideInInspector]
			public string		audioName	= string.Empty;

			[CallFunction("DrawSoundList", false)]
			public int			key			= 0;

			[Range(0f, 1f)]
			public float		volume		= 1f;

			[Range(0f, 2f)]
			public float		pitch		= 1f;

			public bool			loop		= false;

			public SoundData()
			{
				key			= 0;
				audioName	= string.Empty;
				volume				= 1f;
				pitch				= 1f;
				loop				= false;
			}

			private void DrawSoundList(AttributeVariable variable)
			{
			}
		}

		[DisplayName("再生サウンド一覧")]
		[SerializeField]
		private SoundData[]	m_SoundArray;

		void OnDestroy()
		{
			// SEPlayer.StopAll takes no argument that ties the stop to this component's own
			// sounds.
			StopAll();
		}

		public void Play(int index)
		{
			// Only audioName is used to find the sound; key is not read here.
			SoundData data = m_SoundArray[index];
			if(data != null) {
				if(data.loop) {
					SEPlayer.Play(data.audioName, data.volume, data.pitch, data.loop);
				}else{
					SEPlayer.PlayOneShot(data.audioName, data.volume, data.pitch);
				}
			}
		}

		public void StopAll()
		{
			SEPlayer.StopAll();
		}
	}
}
