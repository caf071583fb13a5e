using UnityEngine;
using ElveVia;

/// <summary>
/// Plays the sound effect named audioName when the object it is on is clicked.
/// </summary>
public class UIPlaySoundExtension : MonoBehaviour
{
	public string audioName = string.Empty;

	private void OnClick()
	{
		if (enabled && !string.IsNullOrEmpty(audioName))
		{
			SEPlayer.PlayOneShot(audioName);
		}
	}
}
