/*
 * Lets the player view and change three Lobi video options (recording, microphone, face camera)
 * that are stored in the user save data. SetData loads the saved flags into the toggles. OK writes
 * the toggles back, saves, and turns recording on or off. Cancel only closes the dialog.
 */
using UnityEngine;
using ElveVia;

/// <summary>
/// Lobi(プレイ動画録画)の設定ダイアログ: 録画・マイク・顔カメラ.
/// 決定で設定を保存する.
/// </summary>
public class LobiOptionMenuDialogController : WindowBase
{
	[SerializeField, DisplayName("録画する")]
	private UIToggle m_ToggleRecording = null;
	[SerializeField, DisplayName("マイク")]
	private UIToggle m_ToggleMic = null;
	[SerializeField, DisplayName("顔カメラ")]
	private UIToggle m_ToggleUserPhot = null;

	/// <summary>
	/// 保存されている設定を表示する.
	/// </summary>
	public void SetData()
	{
		// Reloads from storage so the toggles show saved values rather than edits still held in
		// memory.
		SaveDataAccessor<SDUserData>.Load();
		Cosmicball.UserSystemData user = SaveDataAccessor<SDUserData>.Data.user;

		// Each toggle is optional. A null toggle is skipped here, and on OK its saved flag is left
		// as it was.
		if (m_ToggleRecording != null) m_ToggleRecording.value = user.recording;
		if (m_ToggleMic != null) m_ToggleMic.value = user.mic;
		if (m_ToggleUserPhot != null) m_ToggleUserPhot.value = user.userPhot;
	}

	/// <summary>
	/// [UI Button] 決定: 設定を保存して閉じる.
	/// </summary>
	public void OnClickButton_OK()
	{
		// Edits the data that SetData loaded, without reloading it, then writes it back through
		// the accessor before saving.
		SDUserData data = SaveDataAccessor<SDUserData>.Data;
		Cosmicball.UserSystemData user = data.user;
		if (m_ToggleRecording != null) user.recording = m_ToggleRecording.value;
		if (m_ToggleMic != null) user.mic = m_ToggleMic.value;
		if (m_ToggleUserPhot != null) user.userPhot = m_ToggleUserPhot.value;
		SaveDataAccessor<SDUserData>.Data = data;
		SaveDataAccessor.Save(typeof(SDUserData));

		// The choice uses the flag just saved, so if the recording toggle is null, the previously
		// saved value decides.
		if (user.recording)
		{
			LobiManager.RecEnable();
		}
		else
		{
			LobiManager.RecDisable();
		}
		Close(false);
	}

	/// <summary>
	/// [UI Button] キャンセル
	/// </summary>
	public void OnClickButton_Cancel()
	{
		Close(false);
	}
}
