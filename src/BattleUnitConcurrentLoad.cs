/*
 * Loads a unit's assets in a coroutine, one after another: its model prefab, its cut-in texture,
 * that texture's alpha companion, and its voice prefab. Each asset is stored in a field that a
 * read-only property exposes. Callers call StartLoad and then poll IsCompleteLoad. An absent unit
 * reports complete at once without loading anything.
 */
using System.Collections;
using ElveVia;
using UnityEngine;
using AppDefine;

// カットイン発動中のユニットモデルなどの並列読み込みクラス
// ユニットの初期化(プレハブのロードなど)完了後AFAP Start
public class BattleUnitConcurrentLoad : CMNBehaviour {
	/// <summary>
	/// Each field is filled by a callback using an `as` cast, so a loaded object of another type
	/// leaves the field null.
	/// </summary>
	GameObject	m_UnitPrefab = null;
	GameObject	m_VoicePrefab = null;

	Texture2D	m_CutInTex		= null;
	Texture2D	m_CutInTexAlpha	= null;

	/// <summary>
	/// Becomes true only after the voice load finishes, or at once for an absent unit; while it is
	/// false, any of the properties may still be null.
	/// </summary>
	bool		m_LoadingDone	= false;

	/// ユニットPrefab
	public GameObject UnitPrefab {
		get {
			return m_UnitPrefab;
		}
	}

	/// 音声Prefab
	public GameObject VoicePrefab {
		get {
			return m_VoicePrefab;
		}
	}
	
	/// カットイン用テクスチャ
	public Texture2D CutInTex {
		get {
			return m_CutInTex;
		}
	}
	
	/// カットイン用アルファテクスチャ
	public Texture2D CutInTexAlpha {
		get {
			return m_CutInTexAlpha;
		}
	}
	
	/// ロードの完了状態をboolで返す.
	public bool IsCompleteLoad {
		get {
			return m_LoadingDone;
		}
	}
	
	// 初期化する.
	public void StartLoad( BattleUnitParamData param, BattleUnit unit ) {
		// このユニットは登場しない.
		if( param.is_absent == true )
		{
			m_LoadingDone = true;
			return;
		}

		// Cleared before the coroutine starts, so a repeated call reads as incomplete until the
		// new sequence ends.
		m_LoadingDone = false;
		StartCoroutine( yieldLoad( param, unit ) );
	}

	// 非同期ロード.
	private IEnumerator yieldLoad( BattleUnitParamData param, BattleUnit unit ) {
		// ユニットモデルのロード
		// メッシュや骨,アニメーションデータ込みのPrefab
		yield return StartCoroutine(
			CMNResources.yieldLoad(
				this,
				AppUtil.GetPathBattleUnit( param.model_resource ),
				typeof(GameObject),
				(CMNResources.ReadData rd) => { m_UnitPrefab = rd.obj as GameObject; }
			)
		);

		// カットインで使用するテクスチャ
		string path = AppUtil.GetPathCharaTexture( unit.unitParam.resource, ECharaTextureType.eCutInL );
		// This path comes from unit.unitParam.resource rather than from param, which is why both
		// arguments are required.
		yield return StartCoroutine(
			CMNResources.yieldLoad(
				this,
				path,
				typeof(Texture2D),
				(CMNResources.ReadData rd) => { m_CutInTex = rd.obj as Texture2D; }
			)
		);
		
		// カットインで使用するアルファチャンネル
		path += "_alpha";
		// The alpha texture path is the cut-in path with "_alpha" appended, so path P loads
		// P_alpha.
		yield return StartCoroutine(
			CMNResources.yieldLoad(
				this,
				path,
				typeof(Texture2D),
				(CMNResources.ReadData rd) => { m_CutInTexAlpha = rd.obj as Texture2D; }
			)
		);
		
		string voice_name = param.voice_resource;
		// The prefix is added only when it is missing, so "abc" becomes "voice_abc" while
		// "voice_abc" stays unchanged.
		if( voice_name.StartsWith( "voice_" ) == false )
		{
			voice_name = "voice_"+ voice_name;
		}
		
		BattleDebug.LogWarning("af voice_name: "+ voice_name);

		// 音声ファイルのロード
		yield return StartCoroutine(
			CMNResources.yieldLoad(
				this,
				"Sounds/VOICE/Character/"+ voice_name,
				typeof(GameObject),
				(CMNResources.ReadData rd) => { m_VoicePrefab = rd.obj as GameObject; }
			)
		);

		// 全てのロードが完了した.
		m_LoadingDone = true;
	}
}
