// Stand-in for the Lobi SDK (Kayac.Lobi.SDK): LobiRecBridge, play recording and posting, answering as a device without recording support.
using UnityEngine;

namespace Kayac.Lobi.SDK
{
	/// <summary>
	/// Recording is not supported on this device: IsSupported is false, capture never starts,
	/// the recording settings have nothing to apply to, and no Lobi view opens (so no dismiss
	/// notification is ever sent).
	/// </summary>
	public static class LobiRecBridge
	{
		/// <summary>The face-camera or icon overlay on a recording.</summary>
		public enum LiveWipeStatus
		{
			None,
			InCamera,
			Icon,
		}

		public static bool IsSupported()
		{
			return false;
		}

		public static void RegisterDismissingPostVideoViewNotification(string gameObjectName, string methodName) { }

		public static void SetMicEnable(bool enable) { }
		public static void SetMicVolume(float volume) { }
		public static void SetGameSoundVolume(float volume) { }
		public static void SetLiveWipeStatus(LiveWipeStatus status) { }
		public static void SetWipePositionX(float x) { }
		public static void SetWipePositionY(float y) { }
		public static void SetWipeSquareSize(float size) { }
		public static void SetHideFaceOnPreview(bool hide) { }
		public static void SetPreventSpoiler(bool prevent) { }
		public static void SetCapturePerFrame(int frames) { }

		public static void StartCapturing()
		{
			Debug.Log("Lobi: recording is not supported on this device");
		}

		public static void StopCapturing() { }

		public static bool IsCapturing()
		{
			return false;
		}

		public static void PresentLobiPost(string title, string postDescription, long score, string category, string metaJson)
		{
			Debug.Log("Lobi: no recording to post on this device");
		}

		public static void PresentLobiPlay()
		{
			Debug.Log("Lobi: the video list is not available on this device");
		}
	}
}
