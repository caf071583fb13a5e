/*
 * Option dialog for BGM, SE and voice volume and the push notification flag, backed by the user
 * save data. SetData reloads the saved values into the controls and clears any earlier OK
 * callback, so OKFunc must be assigned after SetData. The slider change handlers set SoundPlayer
 * volumes directly so the player hears the change at once. OK copies the controls into the save
 * data, saves it, applies volumes through AppUtil.LoadVolume and passes the push flag to the
 * callback. Cancel only calls AppUtil.LoadVolume, which discards the previewed volumes, and then
 * closes.
 */
using UnityEngine;
using System;
using ElveVia;

/// <summary>
/// オプション設定ダイアログ(BGM・SE・ボイスの音量、プッシュ通知).
/// 決定で設定を保存し、OKFunc にプッシュ通知の有効フラグを渡す. キャンセルは保存済みの音量に戻す.
/// </summary>
public class OptionMenuDialogController : WindowBase
{
	/// <summary>
	/// どこから開いたか
	/// </summary>
	public enum eOptionType
	{
		eAppMenu,	// アプリ内メニュー
	}

	[SerializeField, DisplayName("BGM音量")]
	private UISlider m_SliderBgm = null;
	[SerializeField, DisplayName("SE音量")]
	private UISlider m_SliderSe = null;
	[SerializeField, DisplayName("ボイス音量")]
	private UISlider m_SliderVoice = null;
	[SerializeField, DisplayName("プッシュ通知")]
	private UIToggle m_TogglePush = null;

	private eOptionType m_Type = eOptionType.eAppMenu;
	private Action<bool> m_OKFunc = null;

	/// <summary>
	/// 決定時のコールバック(プッシュ通知を有効にするか)
	/// </summary>
	public Action<bool> OKFunc { set { m_OKFunc = value; } }

	/// <summary>
	/// 保存されている設定を表示する. pushEnable を渡したときはプッシュ通知をその値で表示する.
	/// </summary>
	public void SetData(eOptionType type, bool? pushEnable = null)
	{
		m_Type = type;
		m_OKFunc = null;

		SaveDataAccessor<SDUserData>.Load();
		Cosmicball.UserSystemData user = SaveDataAccessor<SDUserData>.Data.user;

		if (m_SliderBgm != null) m_SliderBgm.value = user.bgmVolume;
		if (m_SliderSe != null) m_SliderSe.value = user.seVolume;
		if (m_SliderVoice != null) m_SliderVoice.value = user.voiceVolume;
		// A supplied pushEnable overrides the saved flag for display. For example,
		// SetData(eAppMenu, true) shows the toggle on even when pushFlag is false, and pressing OK
		// would then save true.
		if (m_TogglePush != null) m_TogglePush.value = pushEnable.HasValue ? pushEnable.Value : user.pushFlag;
	}

	/// <summary>
	/// スライダー操作中はその場で音量を反映する.
	/// </summary>
	public void OnChangeBgm()
	{
		// Changes only the volume that is playing. Nothing is saved until OK, and Cancel replaces
		// this value through AppUtil.LoadVolume.
		if (m_SliderBgm != null) SoundPlayer.BgmVolume = m_SliderBgm.value;
	}

	public void OnChangeSe()
	{
		if (m_SliderSe != null) SoundPlayer.SeVolume = m_SliderSe.value;
	}

	public void OnChangeVoice()
	{
		if (m_SliderVoice != null) SoundPlayer.VoiceVolume = m_SliderVoice.value;
	}

	/// <summary>
	/// [UI Button] 決定: 設定を保存して閉じる.
	/// </summary>
	public void OnClickButton_OK()
	{
		SDUserData data = SaveDataAccessor<SDUserData>.Data;
		Cosmicball.UserSystemData user = data.user;
		if (m_SliderBgm != null) user.bgmVolume = m_SliderBgm.value;
		if (m_SliderSe != null) user.seVolume = m_SliderSe.value;
		if (m_SliderVoice != null) user.voiceVolume = m_SliderVoice.value;
		if (m_TogglePush != null) user.pushFlag = m_TogglePush.value;
		SaveDataAccessor<SDUserData>.Data = data;
		SaveDataAccessor.Save(typeof(SDUserData));
		// Runs after Save so that the volumes applied come from the data just stored, replacing
		// the slider preview values.
		AppUtil.LoadVolume();

		if (m_OKFunc != null)
		{
			// Gets the push flag as saved. If the push toggle is null, this is the earlier saved
			// value.
			m_OKFunc(user.pushFlag);
		}
		Close(false);
	}

	/// <summary>
	/// [UI Button] キャンセル: 保存済みの音量に戻して閉じる.
	/// </summary>
	public void OnClickButton_Cancel()
	{
		AppUtil.LoadVolume();
		Close(false);
	}
}
