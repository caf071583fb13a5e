using UnityEngine;
using ElveVia;

/// <summary>
/// シングルモードのトップ画面
/// </summary>
public class SingleModeTopController : AppWindowBase
{
	/// <summary>
	/// シーンクラス
	/// </summary>
	private SingleModeScene m_Scene = null;

	/// <summary>
	/// データをセットします
	/// </summary>
	/// <param name="_quest"></param>
	public void SetData(SingleModeScene _quest)
	{
		m_Scene = _quest;
		SettingWidget(TextData.GetText("Caption", 400100), string.Empty);
	}

#region ボタン

	/// <summary>
	/// 本当のトップへ
	/// </summary>
	public void OnBtn()
	{
		// Goes straight to Home rather than one step back.
		m_Scene.ChangeScene("Home", null, true, true);
	}

	/// <summary>
	/// TOPボタン クリック
	/// </summary>
	public void OnClickButtonBack(object value)
	{
		// Returns through the scene history instead of to a fixed scene.
		SceneBase.Instance.ChangeBackHistory(true);
	}
#endregion
}
