using ElveVia;
using UnityEngine;

/// <summary>
/// メインメニュー.
/// </summary>
public class HomeMenu : CMNBehaviour, IDrawerRoot
{
	/// <summary>
	/// ドロワーの表示処理を管理してくれるやつ.
	/// </summary>
	private DrawerButton m_DrawerButton;
	/// <summary>
	/// 実機動作のときに透過すると、iPhoneBackBuffer?ってやつのサイトが食い込んできます.
	/// iOSに透過を無効化にするためのオブジェクト.
	/// </summary>
	[SerializeField, DisplayName("画面を隠すためのスプライト")]
	private UISprite m_FrontSprite;
	/// <summary>
	/// FrontSpriteのcolliderキャッシュ.
	/// </summary>
	private BoxCollider m_FrontCollision;

	/// <summary>
	/// 受注NEWバッジ.
	/// </summary>
	private Badge m_Batch;
	private Badge m_BatchRequestNum;

	/// <summary>
	/// 開始処理.
	/// </summary>
	public void Start()
	{
		// Reparented so that moving this menu in SetDrawerPosition leaves the cover sprite where
		// it is.
		m_FrontSprite.transform.parent = base.transform.parent;
		m_FrontCollision = m_FrontSprite.GetComponent<BoxCollider>();
	}

	/// <summary>
	/// リンクプレハブ生成時に呼ばれます.
	/// </summary>
	/// <param name="param">送られて来たリンクプレハブの生成パラメータ.</param>
	public void ReceiveLinkPrefab(LinkPrefab.SendParam param)
	{
		// The prefab named "BadgeNum" is matched first. Any other prefab that carries a
		// DrawerButton becomes the drawer, and its child Badge is the exclamation badge.
		if (param.gmo.name == "BadgeNum")
		{
			m_BatchRequestNum = param.gmo.GetComponentInChildren<Badge>();
		}
		else if (param.SetComponentToObject(ref m_DrawerButton))
		{
			m_DrawerButton.SetDrawerRoot(this);
			// At -240 the drawer is fully open, so this menu slides left by up to 240 units.
			m_DrawerButton.SetMaxOpenX(-240.0f);

			m_Batch = param.gmo.GetComponentInChildren<Badge>();
		}
	}

	/// <summary>
	/// ドロワーをアニメーションなしに閉めます.
	/// handleButtonで挟み込む時に使用.
	/// </summary>
	public void CloseDrawerWithNoAnimation()
	{
		if (m_DrawerButton != null) m_DrawerButton.SetParentPosition(0.0f);
	}

	/// <summary>
	/// ドロワーを開く.
	/// </summary>
	public void OpenDrawer()
	{
		if (m_DrawerButton != null) m_DrawerButton.OpenDrawer();
	}

	/// <summary>
	/// ドロワーを閉じる.
	/// </summary>
	public void CloseDrawer()
	{
		if (m_DrawerButton!= null) m_DrawerButton.CloseDrawer();
	}

	/// <summary>
	/// バッチを設定します.
	/// </summary>
	public void SetBatch(int _num)
	{
		if (m_BatchRequestNum != null)
		{
			// The count is passed as both values.
			m_BatchRequestNum.SetData(_num, _num);
		}
	}

	/// <summary>
	/// バッチ<!>を表示する.
	/// </summary>
	public void SetBatchExclamation(bool _request)
	{
		if (m_Batch != null) m_Batch.SetTextData(_request, TextData.GetText("Menu", 800100));
	}

	// --------------------------------------------------
	// IDrawerRoot
	// --------------------------------------------------

	/// <summary>
	/// ドロワーの開閉状態変更に合わせて呼ばれます.
	/// </summary>
	/// <param name="x">x座標.</param>
	/// <param name="boardAlpha">ボードのアルファ値.</param>
	public void SetDrawerPosition(float x, float boardAlpha)
	{
		// Only x is kept; y and z of the local position are always reset to 0.
		transform.localPosition = x * Vector3.right;
		if (m_FrontSprite == null || m_FrontCollision == null) return;

		// Below 0.05 alpha the cover and its collider are switched off, so a nearly invisible
		// cover never swallows taps.
		m_FrontSprite.enabled = boardAlpha > 0.05f;
		m_FrontCollision.enabled = boardAlpha > 0.05f;

		// Black scaled by alpha, e.g. 0.5 gives black at half opacity, and the collider is on
		// while it shows.
		m_FrontSprite.color = Color.black * boardAlpha;
	}

	/// <summary>
	/// 座標を取得します.
	/// </summary>
	/// <returns>自身の座標.</returns>
	public Vector3 GetLocalPosition()
	{
		return transform.localPosition;
	}

	/// <summary>
	/// 表示状態が変更したときに呼ばれます.
	/// </summary>
	/// <param name="isOpen">開いたかどうか.</param>
	public void OnChangeDrawerStatus(bool isOpen) { }

	/// <summary>
	/// メニューが完全に表示されたときに呼ばれます.
	/// </summary>
	public void OnDrawerFullOpen() { }

	// --------------------------------------------------
	// 以下イベント.
	// --------------------------------------------------
	/// <summary>
	/// ショップを押したとき.
	/// </summary>
	public void OnClickShop() {
		// The cast yields null when the current scene is not an AppScene.
		AppScene scene = SceneBase.Instance as AppScene;
		scene.ChangeScene("Shop", null, true, true);
	}
	/// <summary>
	/// ルームを押したとき.
	/// </summary>
	public void OnClickClubHouse() {
		AppScene scene = SceneBase.Instance as AppScene;
		scene.ChangeScene("ClubHouse", null, true, true);
	}
	/// <summary>
	/// ともだちを押したとき.
	/// </summary>
	public void OnClickFriend() {
		AppScene scene = SceneBase.Instance as AppScene;
		scene.ChangeScene("Friend", null, true, true);
	}

	/// <summary>
	/// 展開ボタンを押したとき.
	/// </summary>
	public void OnClickVariousMenu() {
		AppScene scene = SceneBase.Instance as AppScene;
		scene.ChangeScene("EtcMenu", null, true, true);
	}	
}
