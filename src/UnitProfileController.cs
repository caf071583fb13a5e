/*
 * Shows a unit profile window that switches between a 2D standing picture and a 3D model placed
 * under the UnitBase found in the scene's 3D camera. SetData reconfigures the camera, shows the 2D
 * view and unlocks the buttons. The dimension button loads the shadow and model in a coroutine,
 * and FixedUpdate turns the model as the user drags. The voice coroutine loads a voice list once,
 * lowers the BGM and starts a timer, and Update restores the volume when the timer runs out. The
 * back button restores the camera from the backup SetupCamera3DParams took, tears down the 3D
 * model and voice, and sets a lock until SetData is called again.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using ElveVia;

/// <summary>
/// ユニット表示Window
/// </summary>
public class UnitProfileController : AppWindowBase
{
	//--------------------------------------------------
	// @brief	内部演算値定義
	//--------------------------------------------------
	private const float CONTROL_STOP_RATE = 0.75f;

	//--------------------------------------------------
	/// @brief	ユニット情報
	//--------------------------------------------------
	[SerializeField, DisplayName("ユニット立ち絵")]
	UnitGadget m_UnitGadget;
	[SerializeField, DisplayName("背景部分")]
	private GameObject m_ObjBg;

	//--------------------------------------------------
	/// @brief	アプリBackボタン押下イベント
	//--------------------------------------------------
	public delegate void EventFunction();
	/// <summary>
	/// This callback runs on back. When it is unset, OnClickButton falls back to the scene's back
	/// history.
	/// </summary>
	private EventFunction m_BackFunction;
	public EventFunction BackFunction{ set { m_BackFunction = value; } }

	//--------------------------------------------------
	/// @brief	Unit表示
	//--------------------------------------------------
	private UnitBase m_UnitBase;
	/// <summary>
	/// These prefabs and instances are cached across 2D/3D toggles. Clear3DCharacter drops the unit
	/// and shadow references but keeps the shadow prefab, so the shadow prefab is loaded only once.
	/// </summary>
	private GameObject m_PrefabShadow = null;
	private GameObject m_ObjShadow = null;
	private GameObject m_PrefabUnit = null;
	private GameObject m_ObjUnit = null;
	private CharaVoiceList m_CharaVoice;
	private float m_powerY = 0f;
	/// <summary>
	/// This rotation is reapplied whenever a model is created, so each new model starts at the same
	/// facing.
	/// </summary>
	private Quaternion m_UnitBaseRotation;
	private EMode m_Mode;
	private int m_CameraBackupCullingLayer;
	private Rect m_CameraBackupRect;
	private float m_CameraBackupFov;
	private float m_OriginBgmVolume;
	/// <summary>
	/// Seconds left until the BGM volume is restored. Update acts only on the frame where this
	/// value drops from positive to zero or below.
	/// </summary>
	private float m_BgmVolumeRevertSec;

	public override void Awake ()
	{
		base.Awake();
		// The volume is captured once and serves as the reference for both lowering and restoring
		// it.
		m_OriginBgmVolume = SoundPlayer.BgmVolume;
		AppScene App = SceneBase.Instance as AppScene;
		// Without a 3D camera UnitBase, the rotation backup is never taken and keeps its default.
		if(App == null) return;
		
		Camera cam3D = App.Camera3D();
		if(cam3D != null)
		{
			m_UnitBase = cam3D.gameObject.GetComponentInChildren<UnitBase>();
		}
		if(m_UnitBase == null) return;
		m_UnitBaseRotation = m_UnitBase.transform.rotation;
		m_BgmVolumeRevertSec = 0f;
	}

	/// <summary>
	/// FixedUpdate.
	/// </summary>
	public void FixedUpdate()
	{
		float powerY = GetInputDeltaPosition();

		m_powerY	= powerY;
		// The model turns about Y by -powerY*5 degrees per fixed step. For example, powerY 0.5
		// turns it by -2.5 degrees.
		if(m_UnitBase != null) m_UnitBase.transform.Rotate(new Vector3( 0, -m_powerY * 5f, 0 ));
	}

	public void Update()
	{
		// The value before the decrement decides the restore. With 0.01 left and a deltaTime of
		// 0.016, it goes to -0.006 and the volume is restored once. Later frames see a previous
		// value of zero or less and do nothing.
		float passedSec = m_BgmVolumeRevertSec;
		m_BgmVolumeRevertSec -= Time.deltaTime;
		if(m_CharaVoice != null && m_BgmVolumeRevertSec <= 0 && 0 < passedSec)
		{
			SoundPlayer.BgmVolume = m_OriginBgmVolume;
		}
	}

	/// <summary>
	/// バトルユニットの回転操作を取得する
	/// </summary>
	/// <returns>The input delta position.</returns>
	public float GetInputDeltaPosition()
	{
		float ret = 0f;

		// With no mouse button held and no touch, there is no rotation.
		if( ! Input.GetMouseButton(0) && Input.touchCount <= 0 )
		{
			return ret;
		}

		if( Input.touchCount > 0 )
		{
			if( Input.GetTouch(0).deltaTime != 0f )
			{
				// The touch movement is normalised to pixels per 1/60 s, then scaled by 0.1. For
				// example, 30 px over 1/30 s gives 30/2*0.1 = 1.5. The zero-deltaTime check avoids
				// a division by zero.
				ret = Input.GetTouch(0).deltaPosition.x / (Input.GetTouch(0).deltaTime * 60.0f) * 0.1f;
			}
		}
		else
		{
			ret = Input.GetAxis("Mouse X") * 2f;
		}

		return ret;		
	}


	public void SetData( Cosmicball.UnitData _selectUnit )
	{
		m_ObjBg.SetActive(false);
		
		SettingWidget( string.Empty, string.Empty );
		SetupCamera3DParams();

		// Clearing the lock re-enables the voice and dimension buttons after a back press.
		m_BackLock = false;
		//ユニット情報のセット
		if( m_UnitGadget != null ) 
		{
			m_UnitGadget.SetData((object)_selectUnit);
		}

		m_ObjVoiceBtn.SafeActive(true);
		m_ObjChangeBtn.SafeActive(true);
	}

	private IEnumerator yieldChange3DChara()
	{
		Cosmicball.UnitData unit = m_UnitGadget.GetUnitData();
		if (unit == null)
			yield break;

		if( m_UnitBase == null )
		{
			yield break;
		}

		AppScene scene = SceneBase.Instance as AppScene;
		string resource = unit.model_resource;
		
		// The early exits above return before the input lock, so they leave input unlocked.
		scene.LockInput();

		m_UnitBase.gameObject.SetActive(true);
		if( m_PrefabShadow == null )
		{
			yield return StartCoroutine(CMNResources.yieldLoad(this, "Prefabs/Battle/BattleUnitShadow", typeof(GameObject), ( CMNResources.ReadData rd ) => {
				m_PrefabShadow = rd.obj as GameObject;
			}));
		}
		if( m_ObjShadow == null )
		{
			m_ObjShadow = (GameObject)Instantiate(m_PrefabShadow);
			m_ObjShadow.transform.localPosition = Vector3.zero;
		}
		// Unit
		if( m_ObjUnit == null )
		{
			yield return StartCoroutine(CMNResources.yieldLoad(this, AppUtil.GetPathBattleUnit(resource), typeof(GameObject), ( CMNResources.ReadData rd ) => {
				m_PrefabUnit = rd.obj as GameObject;
			}));
			if( m_PrefabUnit != null )
			{
				// The model is scaled by ModelSize divided by the menu camera scale factor.
				m_ObjUnit = m_UnitBase.CreateUnitPrefab( m_PrefabUnit, m_UnitBase.transform, Color.white, 0, unit.ModelSize/CmnMenuCamera3D.SCALE_FACTOR);
				m_UnitBase.SetShadow( m_ObjShadow, m_ObjUnit.transform );
			}

			if( m_UnitBase != null )
			{
				m_UnitBase.transform.rotation = m_UnitBaseRotation;
			}
		}
		m_UnitGadget.gameObject.SetActive(false);
		scene.UnLockInput();
	}

	private IEnumerator yieldPlayVoice()
	{
		Cosmicball.UnitData unit = m_UnitGadget.GetUnitData();
		if (unit == null)
			yield break;

		AppScene scene = SceneBase.Instance as AppScene;
		scene.LockInput();
		// The BGM drops to 30 percent. For example, 0.8 becomes 0.24.
		SoundPlayer.BgmVolume = m_OriginBgmVolume * 0.3f;

		string voice_name = unit.voice_resource;
		// Normalises the prefix: "abc" becomes "voice_abc", and "voice_abc" stays unchanged.
		if(voice_name.StartsWith("voice_") == false) voice_name = "voice_" + voice_name;
		if(m_CharaVoice == null)
		{
			GameObject charaVoiceRes = null;

			yield return StartCoroutine(CMNResources.yieldLoad(this, "Sounds/VOICE/Character/"+voice_name, typeof(GameObject), ( CMNResources.ReadData rd ) => {
				charaVoiceRes = rd.obj as GameObject;
			}));

			GameObject charaVoiceObj = CMNUtil.InstantiatePrefub(charaVoiceRes, unit.voice_resource, transform);

			if( charaVoiceObj != null )
			{
				m_CharaVoice = charaVoiceObj.GetComponent<CharaVoiceList>();
			}
			if( m_CharaVoice != null )
			{
				m_CharaVoice.SetEffect(unit.voice_type);
			}
		}

		if( m_CharaVoice != null )
		{
			m_CharaVoice.Play(GetRandomVoice(), -1, 4f);
			// The timer is set to the clip length plus 0.2 s, so the BGM comes back slightly after
			// the voice ends.
			m_BgmVolumeRevertSec = m_CharaVoice.currentLength + 0.2f;
		}
		scene.UnLockInput();
	}

	private CharaVoiceList.EVoiceType GetRandomVoice()
	{
		// These are cumulative thresholds. They give eOut 5%, eDamageL 5%, eDamageS 10%, eCatch
		// 5%, ePass 35% and eShot 40%.
		float rand = UnityEngine.Random.value;
		if(rand < 0.05f) return CharaVoiceList.EVoiceType.eOut;
		if(rand < 0.1f) return CharaVoiceList.EVoiceType.eDamageL;
		if(rand < 0.2f) return CharaVoiceList.EVoiceType.eDamageS;
		if(rand < 0.25f) return CharaVoiceList.EVoiceType.eCatch;
		if(rand < 0.6f) return CharaVoiceList.EVoiceType.ePass;

		return CharaVoiceList.EVoiceType.eShot;
	}

	private void Change2DChara()
	{
		m_UnitGadget.gameObject.SetActive(true);
		if(m_UnitBase != null)
		{
			m_UnitBase.gameObject.SetActive(false);
		}
	}

	private GameObject m_ObjVoiceBtn;
	private GameObject m_ObjChangeBtn;
	public void ReceiveLinkPrefab( LinkPrefab.SendParam param )
	{
		CmnButton cmnButton = null;
		if(param.SetComponentToObjectWithNameCheck(ref cmnButton, "ButtonVoice", true))
		{
			// The button objects are kept so SetData and OnClickButton can show and hide them.
			m_ObjVoiceBtn = param.gmo;
			cmnButton.Text = "ボイス";
		}
		else if(param.SetComponentToObjectWithNameCheck(ref cmnButton, "ButtonDimension", true))
		{
			m_ObjChangeBtn = param.gmo;
			cmnButton.Text = "切り替え";
		}
	}

	private void SetupCamera3DParams()
	{
		AppScene scene = SceneBase.Instance as AppScene;
		if(scene == null)		return;
		
		Camera cam3D = scene.Camera3D();
		if(cam3D == null)		return;

		DWAimCamera aimCam = cam3D.gameObject.GetComponent<DWAimCamera>();
		// The aim camera is turned off while the profile view owns the camera, and
		// RevertCamera3DParams turns it back on.
		if(aimCam != null)	aimCam.enabled = false;

		// The backup must be taken before any change, because RevertCamera3DParams writes these
		// values back as they are.
		m_CameraBackupCullingLayer = cam3D.cullingMask;
		m_CameraBackupRect = cam3D.rect;
		m_CameraBackupFov = cam3D.fieldOfView;
		
		// 表示調整
		CmnMenuCamera3D.Param param = CmnMenuCamera3D.UnitProfileParam;

		if(param != null)
		{
			cam3D.fieldOfView = param.fov;
			cam3D.rect = param.rect;
			if(m_UnitBase != null)
			{
				m_UnitBase.transform.localPosition = param.basePos;
			}
		}
		// The culling mask is set even when no profile parameters exist.
		cam3D.cullingMask = 131072;
	}

	private void RevertCamera3DParams()
	{
		AppScene scene = SceneBase.Instance as AppScene;
		if(scene == null)		return;
		
		Camera cam3D = scene.Camera3D();
		if(cam3D == null)		return;

		DWAimCamera aimCam = cam3D.gameObject.GetComponent<DWAimCamera>();
		if(aimCam != null)	aimCam.enabled = true;

		cam3D.cullingMask = m_CameraBackupCullingLayer;
		cam3D.rect = m_CameraBackupRect;
		cam3D.fieldOfView = m_CameraBackupFov;
	}

	public void OnClickButton()
	{
		m_BackLock = true;

		m_ObjVoiceBtn.SafeActive(false);
		m_ObjChangeBtn.SafeActive(false);

		// The background goes back under this window and onto its layer, undoing the move made by
		// the dimension button.
		m_ObjBg.transform.parent = gameObject.transform;
		m_ObjBg.SetLayer(gameObject.layer);

		m_ObjBg.SetActive(false);

		if(m_CharaVoice != null)
		{
			Destroy(m_CharaVoice.gameObject);
			m_CharaVoice = null;
		}

		// The camera is restored before the 3D model is destroyed and the 2D picture is shown
		// again.
		RevertCamera3DParams();
		Clear3DCharacter();
		Change2DChara();
		m_Mode = EMode.Mode_2D;

		// The timer is zeroed so Update cannot restore the volume again later, and the volume is
		// restored right away.
		m_BgmVolumeRevertSec = 0f;
		SoundPlayer.BgmVolume = m_OriginBgmVolume;

		if(m_BackFunction != null)
		{
			m_BackFunction();
		}
		else
		{
			SceneBase.Instance.ChangeBackHistory(true);
		}
	}

	private bool m_BackLock = false;
	public void OnClickDimensionChangeButton()
	{
		if(m_BackLock) return;

		// The background moves under the scene BG panel and its layer, then stays hidden.
		GameObject panel = SceneBase.Instance.BGPanel();
		m_ObjBg.transform.parent = panel.transform;
		m_ObjBg.SetLayer(panel.layer);

		m_ObjBg.SetActive(false);

		switch(m_Mode)
		{
		case EMode.Mode_2D:
			// StartCoroutine runs the coroutine up to its first yield before returning. When the
			// unit and UnitBase exist, input is therefore already locked when the mode flips to
			// 3D.
			StartCoroutine(yieldChange3DChara());
			m_Mode = EMode.Mode_3D;
			break;

		case EMode.Mode_3D:
			// Returning to 2D keeps the 3D instance, so the next toggle reuses it without loading.
			Change2DChara();
			m_Mode = EMode.Mode_2D;
			break;
		}
	}

	public void OnClickPlayVoice()
	{
		if(m_BackLock) return;
		StartCoroutine(yieldPlayVoice());
	}

	private void Clear3DCharacter()
	{
		// Only the model instance is destroyed. The references are cleared so the next 3D switch
		// creates a new shadow and model.
		if(m_ObjUnit != null)
		{
			Destroy(m_ObjUnit);
		}

		m_ObjShadow = null;
		m_ObjUnit = null;
		m_PrefabUnit = null;
	}

	private enum EMode
	{
		Mode_2D,
		Mode_3D,
	}
}
