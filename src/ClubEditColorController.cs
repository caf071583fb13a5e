/*
 * Lets the player preview and save a club color. Three RGB sliders tint a 3D unit model that sits
 * under the 3D camera, and dragging inside a box collider spins that model with momentum. SetData
 * loads the saved color into the sliders and builds the model. Slider changes only recolor the
 * preview. The decide button writes the slider color into the shared ClubData and sends it to the
 * server. On a successful response, the scene goes back to the previous menu.
 */
using System;
using Cosmicball;
using ElveVia;
using UnityEngine;

/// <summary>
/// The slider values are read as 0–1 color channels, both for the preview tint and for the saved
/// color.
/// </summary>
public class ClubEditColorController : AppWindowBase
{
    /// <summary>クラブ色セレクト</summary>
    //--------------------------------------------------------------------------------------------	
    [DisplayName("赤スライダー")]
    [SerializeField]
    private UISlider m_uiRed = null;

    [DisplayName("緑スライダー")]
    [SerializeField]
    private UISlider m_uiGreen = null;

    [DisplayName("青スライダー")]
    [SerializeField]
    private UISlider m_uiBlue = null;

    [DisplayName("モデル操作コライダー")]
    [SerializeField]
    private BoxCollider m_Collider = null;

    [DisplayName("注意文")]
    [SerializeField]
    private CMNUILabel m_LabelNotice = null;


    /// <summary>
    /// Built on first use by CreateDialogL2 and reused after that.
    /// </summary>
    private AppDialog m_DialogL2;                       // 大ダイアログ特殊系

    /// <summary>
    /// Set by SetData. The decide path writes the chosen color into this object.
    /// </summary>
    private ClubData m_ClubData = null;
    // プレイヤー等データ
    private UnitBase m_UnitBase;

    /// <summary>ゲームオブジェクト</summary>
    private GameObject m_objUnit = null;
    /// <summary>ステータス</summary>
    private BattleUnitState m_UnitState = null;
    /// <summary>移動パワー</summary>
    private float m_powerY;

    /// <summary>移動終了速度</summary>
    private const float	CONTROL_STOP_RATE = 0.75f;

	/// <summary>BoxColliderタッチ中</summary>
	private bool		m_BoxEnable = false;

    /// <summary>移動方向</summary>
    public enum POS
    {
        /// <summary>
        /// Selects which drag axis GetInputDeltaPosition measures. FixedUpdate only asks for X.
        /// </summary>
        X,
        Y
    }

    //プリハブのリンク先から戻ってきた時のイベント
    public void ReceiveLinkPrefab(LinkPrefab.SendParam param)
    {
        // Only the decide button's label is replaced. Other linked prefabs are ignored.
        if (param.gmo.name == "ButtonDecide")
        {
            CMNUILabel lb = param.gmo.GetComponentInChildren<CMNUILabel>();
            lb.SafeText(TextData.GetText("System", 10126));
        }
    }


    /// <summary>
    /// 初期化
    /// </summary>
    public override void Awake()
    {
        base.Awake();
        // The preview host is looked up under the 3D camera. If the camera or a UnitBase under it
        // is missing, m_UnitBase stays null, and SetData and FixedUpdate then skip model creation
        // and rotation.
        Camera cam = SceneBase.Instance.Camera3D();
        if( cam != null)
        {
            m_UnitBase = cam.GetComponentInChildren<UnitBase>();
 
        }
        m_BoxEnable = false;
		// The notice text is fixed when the window wakes, not set per SetData call.
		m_LabelNotice.SafeText(TextData.GetText("ClubHouse", 32011));
    }


    /// <summary>
    /// データの設定
    /// </summary>
    public void SetData(ClubData clubData , GameObject unitPrefab , GameObject shadowPrefab)
    {
        // Sets the caption of the window header.
        SettingWidget(TextData.GetText("Caption", 400210), string.Empty);
        m_ClubData = clubData;
        Color color = m_ClubData.color;
        // The sliders start from the saved color, so an unchanged decide re-sends the same RGB.
        m_uiRed.value = color.r;
        m_uiGreen.value = color.g;
        m_uiBlue.value = color.b;

        // A model left over from an earlier call is destroyed only when a different prefab is
        // requested.
        if(m_objUnit != null && (m_objUnit.name != unitPrefab.name) )
        {
            GameObject.Destroy(m_objUnit);
            m_objUnit = null;
        }

        if( m_UnitBase != null)
        {
            
            // The model is built with the current club color and with m_UnitBase.transform as the
            // transform argument. Rotating m_UnitBase in FixedUpdate therefore turns the model.
            m_objUnit = m_UnitBase.CreateUnitPrefab(unitPrefab, m_UnitBase.transform , m_ClubData.color , 0, 1f , 1f);

            if (shadowPrefab != null) {
                m_UnitBase.SetShadow(shadowPrefab, m_objUnit.transform);
            }
            // The BattleUnitState cached here is what OnValueChangeColor tints.
            m_UnitState = m_objUnit.GetComponent<BattleUnitState>();
        }

        m_objUnit.SetActive(true);
    }

    /// <summary>
    /// 終了処理
    /// </summary>
    /// <param name="deleteEnable"></param>
    public override void Close(bool deleteEnable = false)
    {
        base.Close(deleteEnable);
        // Hides the preview model after the base close runs. SetData shows it again.
        m_objUnit.SetActive(false);
    }

    /// <summary>
	/// BoxColliderタッチ確認
	/// </summary>
    public bool CheckBoxCollider()
    {
		// The hit test runs only on the frame the primary button goes down. While it stays held,
		// the earlier result is kept, so a drag that starts inside the box keeps rotating even
		// after it leaves the box. Releasing clears it.
		if ( Input.GetMouseButtonDown( 0 ) )	{
			// 当たり判定初期化
			m_BoxEnable = false;
			// タッチした点からRayを飛ばすカメラを取得
            Camera cam = SceneBase.Instance.Camera2D();
			Ray ray;
			if( Input.touchCount > 0 ) {
                // The first touch position is used when touches exist, otherwise the mouse
                // position.
                ray = cam.ScreenPointToRay(Input.GetTouch(0).position);
			}
			else {
                ray = cam.ScreenPointToRay(Input.mousePosition);
			}
			// カスタマイズボックスとColliderが当たっているか判定
			RaycastHit hit;
			// Collider.Raycast tests only this collider, up to 100 world units along the ray.
			if( m_Collider.Raycast( ray, out hit, 100 ) )	{
				m_BoxEnable = true;
			}
		}else if( Input.GetMouseButton( 0 ) == false )	{
			m_BoxEnable = false;
		}
		return m_BoxEnable;
	}

    /// <summary>
    /// 指の動作量を取得
    /// </summary>
    public float GetInputDeltaPosition(POS posType)
    {
        // Returns 0 when there is no input or the touch deltaTime is zero, which also avoids
        // dividing by zero.
        float	stroke = 0;

        // タッチ移動量を求める
        if( Input.touchCount > 0 )
        {
            if(posType == POS.X)
            {
                if(Input.GetTouch(0).deltaTime != 0)
                {
                    // The touch delta is turned into pixels per 1/60 s, then scaled by 0.1.
                    // Example: 12 px over 1/60 s gives 12 / 1 × 0.1 = 1.2.
                    stroke = Input.GetTouch(0).deltaPosition.x / (Input.GetTouch(0).deltaTime * 60) * 0.1f;
                }
            }
            else
            {
                if (Input.GetTouch(0).deltaTime != 0)
                {
                    stroke = Input.GetTouch(0).deltaPosition.y / (Input.GetTouch(0).deltaTime * 60) * 0.1f;
                }
            }
        }
        else
        {
            if( posType == POS.X)
            {
                // Without touches, the mouse axis delta is doubled.
                stroke = Input.GetAxis("Mouse X") * 2.0f;
            }
            else
            {
                stroke = Input.GetAxis("Mouse Y") * 2.0f;
            }
		}

        return stroke;
    }

    /// <summary>
    /// 更新
    /// </summary>
    public void FixedUpdate()
    {
        // Power stays 0 unless the drag started inside the box collider.
        float power = 0;        // タップ量設定

        if (CheckBoxCollider() == true) {
            power = GetInputDeltaPosition(POS.X);
        }

        if (power != 0)
        {
            // A live drag sets the spin speed directly.
            m_powerY = power;
        }
        else
        {
            // With no drag input, the speed decays by CONTROL_STOP_RATE each step until it is 0.1
            // or less, then snaps to zero. Example: 1.2 → 0.9 → 0.675 → … → 0.12 → 0.09, then 0.
            if (Math.Abs(m_powerY) > 0.1f)
                m_powerY *= CONTROL_STOP_RATE;
            else
                m_powerY = 0f;
        }

        // 回転処理
        if (m_UnitBase != null)
        {
            // Each fixed step turns the host about Y by −5 degrees per unit of power, so a power
            // of 1.2 turns it −6°. The minus sign makes a rightward drag rotate by a negative
            // angle.
            m_UnitBase.transform.Rotate(new Vector3(0, -m_powerY * 5f, 0));
        }
    }


    /// <summary>
    /// 大ダイアログ描画
    /// </summary>
    private void CreateDialogL2(string title, string message, string button1Text, string button2Text, Action<int> func = null)
    {
        // The dialog is built once. Later calls only reset its text, buttons, background and
        // callback.
        if (m_DialogL2 == null)
        {
            Camera cam = SceneBase.Instance.Camera2D();
            m_DialogL2 = AppDialog.CreateDialog(AppDialog.EDialogSize.eL, AppDialog.EDialogType.eYesNo, "[Dialog]Large", cam != null ? cam.transform.Find("Panel") : null);
        }

        m_DialogL2.SetData(title, message, null);
        m_DialogL2.SetButtonText(button1Text, button2Text);
        // Each open attaches a new 50% black background.
        m_DialogL2.BackGround = AppUtil.CreateBackGround(new Color(0f, 0f, 0f, 0.5f), null);
        m_DialogL2.ButtonFunction = func;

        m_DialogL2.Open();
    }


    /// <summary>
    /// カラー変更
    /// </summary>
    public void OnValueChangeColor()
    {
        // Only the preview is tinted. m_ClubData keeps its old color until decide.
        if( m_UnitState != null)
        {
            m_UnitState.SetColor(new Color(m_uiRed.value , m_uiGreen.value , m_uiBlue.value));
        }
    }

    /// <summary>
    /// 決定ボタン
    /// </summary>
	public void OnClickButton_Decide()
	{
        // Confirms directly with result 1, without showing any dialog.
        OnClickButton_Dialog(1);
	}

	/// <summary>
	/// [Dialog]決定ダイアログ
	/// [UI Button] ボタン.[OnClick]
	/// </summary>
	public void OnClickButton_Dialog(int result)
	{
		if (result == 1)		// はい
		{
            // Alpha is forced to 1. The club data is updated before the request, and the request
            // is built from it.
            m_ClubData.color = new Color(m_uiRed.value, m_uiGreen.value, m_uiBlue.value , 1);
            RequestEditColor();
		}
	}

    /// <summary>
    /// [Dialog]保存完了ダイアログ
    /// [UI Button] ボタン.[OnClick]
    /// </summary>
    public void OnClickButton_SaveOK(int result)
    {
        AppScene appScene = SceneBase.Instance as AppScene;
        // The result argument is not read. Any call returns to the previous menu.
        appScene.BackMenu(true);
    }

    private void RequestEditColor()
    {
        // Input stays locked until ResponseEditColor runs.
        SceneBase.Instance.LockInput();
        RequestData_ClubHouseEditColor requestData = new RequestData_ClubHouseEditColor(m_ClubData.color);
        HttpRequestManager.Request(HttpRequestDefine.CLUBHOUSE_EDIT_COLOR, requestData, ResponseEditColor);
    }

    private void ResponseEditColor(HttpMsgPackRequest response)
    {
        // Input is unlocked first, so the window becomes usable again whether the request succeeds
        // or fails.
        SceneBase.Instance.UnLockInput();
        if (response.isSuccess)
        {
            ResponseData_ClubHouseEditColor rdata = response.GetResponseData<ResponseData_ClubHouseEditColor>();
            // The window closes only when both the transport and the server report success.
            if (rdata != null && rdata.isSuccess == true)
            {
                OnClickButton_SaveOK(1);
            }
        }
    }
}
