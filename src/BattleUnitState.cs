/*
 * Tracks a battle unit's current UnitState and drives its Animator: each change clears the bool
 * parameter of the state being left and sets the one being entered, with per-state remapping of
 * those names. Timed loops are held in two slots, selected by m_NowLoopKey, which Update expires
 * against BattleTime.currentBattleFrame. Update also fires a ball release scheduled by
 * SetOneShotMotion. Initialize must run before Update or any loop setter, because it allocates the
 * slot arrays, and Start fetches the Animator. Calls back to the unit go through a cast of
 * UnitBase to BattleUnit.
 */
using UnityEngine;
using System.Collections;
using Battle;
using ElveVia;

public class BattleUnitState : UnitStateCore
{
	/// <summary>
	/// Set only through SetCutIntexture; this class never loads these textures itself.
	/// </summary>
	Texture		m_CutInTexture = null;	// カットイン用テクスチャ
	Texture		m_CutInTexture_alpha = null;	// カットイン用アルファテクスチャ

	// 今のユニットの情報, アニメーションコントローラーから返事が来たら更新してもらってね
	UnitState	m_State;
	Animator	m_Animator;
	
	// 現在のステートにループするパターンがあった場合のデータたち
	// ループは二回まで
	bool[]	m_DoLoop;
	/// <summary>
	/// Slot k (0 or 1) is active while m_DoLoop[k] is true, and it expires once the battle frame
	/// reaches m_LoopEndFrame[k].
	/// </summary>
	int[]	m_LoopEndFrame;

	bool	m_IsTired;

	// ループ管理用(0か1)
	int	m_NowLoopKey = 0;
	
	/// <summary>
	/// The battle frame at which a scheduled ball release fires; 0 means no release is pending.
	/// </summary>
	int		m_ReleaseBallFrame	= 0;

	UnitBase	m_UnitBase;

	/// motion speed
	public float motionSpeed {
		set {
			// Requires Start to have run first, because m_Animator is assigned only there.
			m_Animator.speed = value;
		}
	}

	/// 今のステートを返す
	public UnitState state {
		get {
			return m_State;
		}
	}
	
	/// カットイン用テクスチャ
	public Texture cutInTexture {
		get {
			return m_CutInTexture;
		}
	}
	
	/// カットイン用アルファテクスチャ
	public Texture cutInTexture_alpha {
		get {
			return m_CutInTexture_alpha;
		}
	}

	// 最初に始動
	public void Start()
	{
		// May be null when the GameObject has no Animator, which is why most methods check
		// m_Animator before using it.
		m_Animator = GetComponent<Animator>();
	}

	// ボール解放フレームの予約
	private void PreserveReleaseBall( UnitState _state, int _delay ) {
		// For example, current frame 100, release offset 30 and delay 5 give frame 125; Update
		// fires the release once the battle frame reaches it.
		m_ReleaseBallFrame = BattleTime.currentBattleFrame + BattleUtil.GetReleaseFrame(_state) - _delay;
	}

	// アイドル状態に戻す
	public void ReturnToIdle() {

		// カットイン系列なら戻る処理を入れる
		if( m_State == UnitState.CutIn ) {
			(m_UnitBase as BattleUnit).CutInReturnToIdle();
		}
		ChangeState( UnitState.Idle );
	}
	
	/// アイドル復帰せずにボールのリリースのみ行う.
	public void ReleaseBall() {
		// Delay is 0 because this is a direct call, not the overdue release that Update computes.
		ReleaseBallPrime(0);
	}

	/// ボール発射のイベントフレームが来た時の処理
	public void CutInImpact() {
		(m_UnitBase as BattleUnit).CutInImpact();
	}

	// ボール解放
	private void ReleaseBallPrime( int _delay )
	{
		// ボールを投げれる状態かどうか.
		switch( m_State ) {
		case UnitState.Idle:
		case UnitState.Shot1:
		case UnitState.Shot2:
		case UnitState.Shot3:
		case UnitState.Shot4:
		case UnitState.Pass1:
		case UnitState.Pass2:
			break;
		case UnitState.CutIn: // カットインはThrowイベント参照
			BattleBall.OverwriteBallThrowFrameInfo();
			break;
		default:
			BattleDebug.LogError( "投げた後のIdleに戻ろうとしている時,現在Stateが不適切です. " + m_State );
			break;
		}

		(m_UnitBase as BattleUnit).SetIdleState(true);
		// When called from Update, _delay is how many frames past the reserved frame this call
		// came.
		BattleBall.ReleaseBall(_delay);
		
		ChangeState( UnitState.Idle );
		
		// Cleared last so Update does not fire again; a direct ReleaseBall before the reserved
		// frame also cancels the pending one.
		m_ReleaseBallFrame = 0;
	}

	// 初期化
	public void Initialize(UnitBase _unitBase)
	{
		m_UnitBase = _unitBase;
		// Two slots each, matching the 0/1 range of m_NowLoopKey.
		m_DoLoop = new bool[2];
		m_LoopEndFrame = new int[2];
		m_NowLoopKey = 0;
	}

	// ダウン開始モーション終了
	public void HitStartMotionFinish() {
		// Reads back the HitType written by SetBlowOffInfo. BEND_BACK returns to Idle, while
		// BLOW_OFF leaves the state as it is.
		int type = m_Animator.GetInteger( "HitType" );
		switch( type ) {
		case (int)HitType.BEND_BACK:
			ChangeState( UnitState.Idle );
			break;
		case (int)HitType.BLOW_OFF:
			break;
		default:
			BattleDebug.LogError( "HitTypeがおかしな値です." + type );
			break;
		}
	}

	/// <summary>アイドル時の振る舞いを制御する float。0.0f=idle, 1.0f=tired</summary>
	public void SetIdleState( float _value ) {
		// The write is skipped when there is no Animator or the GameObject is inactive in the
		// hierarchy; the value is dropped, not queued.
		if( m_Animator != null && this.gameObject.activeInHierarchy == true ) {
			m_Animator.SetFloat( "IsTired", _value );
		}
	}
	
	/// デフォルトのアイドルに戻す
	public void SetDefaultIdleState() {
		if( m_Animator != null ) {
			m_Animator.SetBool("WinLoop", false);
			m_Animator.SetBool("LoseLoop", false);
			m_Animator.SetBool("JumpStart", false);
			// Layer -1 plays the first state named IdleLoop, and time 0 restarts it. m_State is
			// then set directly, bypassing ChangeState's exit and enter handling.
			m_Animator.Play("IdleLoop", -1, 0 );
		}
		m_State = UnitState.Idle;
	}

	// ステートのループを管理する
	private void Update()
	{
		// 解放フレームの予約
		if( 0 < m_ReleaseBallFrame && m_ReleaseBallFrame <= BattleTime.currentBattleFrame ) {
			ReleaseBallPrime( BattleTime.currentBattleFrame - m_ReleaseBallFrame );
		}
		
		// ループ設定が無かったら抜ける
		if( m_DoLoop[m_NowLoopKey] == false || m_LoopEndFrame[m_NowLoopKey] > BattleTime.currentBattleFrame ) {
			return;
		}

		m_DoLoop[m_NowLoopKey] = false;
		m_LoopEndFrame[m_NowLoopKey] = 0;

		if( m_Animator != null ) {
			// The parameter name is built from the key, giving "IsLooping0" or "IsLooping1".
			m_Animator.SetBool("IsLooping" + m_NowLoopKey, false);
		}

		// After this increment, every branch below sets the key back to 0; the listed states only
		// check that it was 1.
		m_NowLoopKey++;

		switch( m_State ) {
		case UnitState.HitStart:
			if( m_NowLoopKey != 1 ) {
				BattleDebug.LogError( "HitStartなのにLoopKey=" + m_NowLoopKey + "です." );
			}
			m_NowLoopKey = 0;
			break;
			
		case UnitState.CatchBack:
			if( m_NowLoopKey != 1 ) {
				BattleDebug.LogError( "CatchBackなのにLoopKey=" + m_NowLoopKey + "です." );
			}
			m_NowLoopKey = 0;
			break;
			
		case UnitState.ReceiveBack:
			if( m_NowLoopKey != 1 ) {
				BattleDebug.LogError( "ReceiveBackなのにLoopKey=" + m_NowLoopKey + "です." );
			}
			m_NowLoopKey = 0;
			break;

		case UnitState.HitAerialLoop:
			if( m_NowLoopKey != 1 ) {
				BattleDebug.LogError( "HitAerialLoopなのにLoopKey=" + m_NowLoopKey + "です." );
			}
			m_NowLoopKey = 0;
			break;
			
		case UnitState.ReceiveStay:
			if( m_NowLoopKey != 1 ) {
				BattleDebug.LogError( "ReceiveStayなのにLoopKey=" + m_NowLoopKey + "です." );
			}
			m_NowLoopKey = 0;
			break;

		default:
			BattleDebug.LogError( "UnitStateのUpdate!! State:" + m_State + "  LoopKey:" + m_NowLoopKey );
			m_NowLoopKey = 0;
			break;
		}
	}

	// ダウン回復後の処理
	private void HitGetUpFinish()
	{
		(m_UnitBase as BattleUnit).HitGetUpFinish();
	}

	// 復帰する時の為に作った
	public bool LimitedChangeState( UnitState _state ) {
		// Only this whitelist of states is accepted when restoring. Anything else logs an error
		// and returns false, leaving the state unchanged.
		switch( _state ) {
		case UnitState.Idle:
		case UnitState.Move:
		case UnitState.LoseBallMove:
		case UnitState.PrePassCatching:
		case UnitState.InPassCatching:
		case UnitState.PreShotCatching:
		case UnitState.HitAerialLoop:
		case UnitState.HitLanding:
		case UnitState.InJumping:
		case UnitState.CatchBack:
		case UnitState.HitBack:
		case UnitState.ReceiveStay:
		case UnitState.ReceiveBack:
		case UnitState.PassCutMove:
		case UnitState.ShotBlockCatchUp:
		case UnitState.CurbRespawnToIn:
		case UnitState.CurbRespawnToOut:
		case UnitState.CutIn:
			ChangeState( _state );
			return true;
		default:
			BattleDebug.LogError( "不適切なUnitStateです." + _state );
			return false;
		}
	}
	
	// バトルリザルトのユニットモーション開始時に呼ばれる
	public IEnumerator BattleResultMotionStart( UnitState _state, int _unitNo ) {
		// ユニットごとに少しずらす
		yield return new WaitForSeconds( Mathf.Abs( Mathf.Sin( Time.time * _unitNo ) ) /BattleManager.DefaultGameSpeed );
		
		// The check comes after the wait, so an invalid state still spends the delay before
		// logging.
		if( _state != UnitState.WinLoop && _state != UnitState.LoseLoop ) {
			BattleDebug.LogError( "Invalid State: " + _state );
			yield break;
		}
		
		ChangeState( _state );
	}

	// ステートの変更
	private void ChangeState( UnitState _state )
	{
		// The enum's value 0 maps to an empty name, so leaving or entering it touches no animator
		// bool.
		string exitName = (int)m_State == 0 ? string.Empty : m_State.ToString(); // 抜けるアニメーションのストリング値
		string enterName = (int)_state == 0 ? string.Empty : _state.ToString(); // 迎えるアニメーションのストリング値


		// ===== 例外 (一つ前のStateも絡んでいる場合は抜けるアニメーションキーが違う)
		switch( m_State ) {
		case UnitState.PrePassCatching:
			exitName = "CatchStart";
			break;

		case UnitState.InPassCatching:
			exitName = "CatchStart";
			break;

		case UnitState.PreShotCatching:
			if( _state == UnitState.Idle ) {
				exitName = "CatchStart";
			} else if( _state == UnitState.CatchBack ) {
				exitName = string.Empty;
			}
			break;
			
		case UnitState.CatchBack:
			exitName = "CatchStart";
			ResetLoopInfo();
			
			break;
		
		case UnitState.ReceivePre:
			if( _state == UnitState.Idle ) {
				exitName = "ReceiveStart";
			} else if( _state == UnitState.ReceiveStay ) {
				exitName = string.Empty;
			}
			break;
			
		case UnitState.ReceiveStay:
			exitName = string.Empty;
			if( _state == UnitState.Idle ) {
				exitName = "ReceiveStart";
			}
			break;
			
		case UnitState.ReceiveBack:
			exitName = "ReceiveStart";
			
			if( _state == UnitState.Move || _state == UnitState.InJumping ) {
				ResetLoopInfo();
			}
			break;
			
		case UnitState.LoseBallMove:
			exitName = "Move";
			break;
			
		case UnitState.HitStart:
			break;
			
		case UnitState.HitAerialLoop:
			exitName = string.Empty;
			break;
			
		case UnitState.HitLanding:
			exitName = string.Empty;
			break;
		case UnitState.PassCutMove:
			exitName = "CatchStart";
			break;
			
		case UnitState.ShotBlockCatchUp:
			exitName = "Move";


			break;
			
		case UnitState.InJumping:
			exitName = "JumpStart";
			break;
			
		case UnitState.JumpPrepare:
			exitName = string.Empty;
			break;

		case UnitState.CurbRespawnToIn:
		case UnitState.CurbRespawnToOut:
			exitName = string.Empty;
			break;

		default:
			break;
		}
		// ===== ここまで

		bool	tranceFlag = false;

		// どのアニメーションコントローラーにトランスするか設定する
		switch( _state )
		{
		case UnitState.Shot1:
		case UnitState.Shot2:
		case UnitState.Shot3:
		case UnitState.Shot4:
		case UnitState.Pass1:
		case UnitState.Pass2:
			tranceFlag = true;
			break;

		case UnitState.PrePassCatching:
			tranceFlag = true;
			enterName = "CatchStart";
			break;
			
		case UnitState.PreShotCatching:
			tranceFlag = true;
			enterName = "CatchStart";
			break;

		case UnitState.InPassCatching:
			enterName = string.Empty;
			break;
			
		case UnitState.Move:
		case UnitState.WinLoop:
		case UnitState.LoseLoop:
		case UnitState.Doping:
		case UnitState.Dodge1:
		case UnitState.Dodge2:
			break;

		case UnitState.HitStart:
			tranceFlag = true;
			break;
		case UnitState.HitAerialLoop:
			enterName = string.Empty;
			break;
		case UnitState.HitLanding:
			enterName = string.Empty;
			// The loop is reset only when landing from HitAerialLoop.
			if( m_State == UnitState.HitAerialLoop ) {
				ResetLoopInfo();
			}
			break;

		case UnitState.InJumping:
			tranceFlag = true;
			enterName = "JumpStart";
			break;

		case UnitState.HitBack:
			break;

		case UnitState.CutIn:
			tranceFlag = true;
			break;
			
		case UnitState.ReceivePre:
			tranceFlag = true;
			enterName = "ReceiveStart";
			break;
			
		case UnitState.ReceiveStay:
			enterName = string.Empty;
			break;
			
		case UnitState.ReceiveBack:
			enterName = string.Empty;
			break;

		case UnitState.PassCutMove:
			enterName = "CatchStart";
			break;
			
		case UnitState.ShotBlockCatchUp:
			enterName = "Move";
			break;
			
		case UnitState.LoseBallMove:
			enterName = "Move";
			break;
			
		case UnitState.CatchBack:
			enterName = string.Empty;
			break;
			
		case UnitState.Idle:
			enterName = string.Empty;
			break;
			
		case UnitState.JumpPrepare:
			enterName = string.Empty;
			break;

		case UnitState.CurbRespawnToIn:
		case UnitState.CurbRespawnToOut:
			enterName = string.Empty;
			break;
		case UnitState.UpEffect:
		case UnitState.DownEffect:
			tranceFlag = true;
			break;

		default:
			BattleDebug.LogError( "Invallid State: " + _state );
			break;
		}


		// 抜けて .. 
		if( m_Animator != null )
		{
			// The exit bool is cleared before the enter bool is set, so when both names match the
			// bool ends true: LoseBallMove to ShotBlockCatchUp clears and then sets "Move".
			if( exitName != string.Empty ) {
				m_Animator.SetBool( exitName, false );
			}
			
			// .. 入る
			if( enterName != string.Empty ) {
				if( tranceFlag == true ) {
					m_Animator.Play( enterName, -1, 0f );
				}
				m_Animator.SetBool( enterName, true );
			}
		}

		// Recorded even without an Animator, so state tracking still works.
		m_State = _state;
	}

	// ループ情報をリセットして次のステートに持ち越さない様にする
	public void ResetLoopInfo() {
		// アニメコントローラーの操作
		if( m_Animator != null ) {
			// Only slot 0 is cleared; slot 1 keeps its data.
			m_Animator.SetBool("IsLooping0", false);
		}
		
		// 本クラスの情報
		m_DoLoop[0] = false;
		m_LoopEndFrame[0] = 0;
		
		m_NowLoopKey = 0;
	}

	// ワンショットモーション
	public void SetOneShotMotion( UnitState _state, int _delay )
	{
		// Throw states also schedule the ball release, Doping returns to Idle on the next frame,
		// and PickUp changes nothing.
		switch( _state ) {
		// ボール投げモーション
		case UnitState.Shot1:
		case UnitState.Shot2:
		case UnitState.Shot3:
		case UnitState.Shot4:
		case UnitState.Pass1:
		case UnitState.Pass2:
		case UnitState.CutIn:
			ChangeState( _state );
			PreserveReleaseBall(_state, _delay);
			break;
		
		case UnitState.PickUp:
			break;

		case UnitState.Doping:
			ChangeState( _state );
			StartCoroutine( BreakBoolFragInstant( UnitState.Idle ) );
			break;

		case UnitState.WinLoop:
		case UnitState.LoseLoop:
			ChangeState( _state );
			break;
			
		case UnitState.UpEffect:
		case UnitState.DownEffect:
			ChangeState( _state );
			break;

		default:
			BattleDebug.LogError( "Invallid State: " + _state );
			break;
		}
	}
	
	// ループモーションデータをセットする
	public void SetLoopMotionInfo( int _loopFrame, UnitState _state )
	{
		switch( _state ) {
		case UnitState.PrePassCatching:
			if( _loopFrame != 0 ) {
				BattleDebug.LogError( "ただのパスキャッチなのにLoopが" + _loopFrame + "フレームあります." );
				_loopFrame = 0;
			}
			break;
		case UnitState.PreShotCatching:
			break;
		case UnitState.ReceivePre:
			break;
		default:
			BattleDebug.LogError( "_stateがおかしいです. " + _state );
			break;
		}

		// An empty type name and -1 mean no integer parameter is written, and slot 1 gets 0
		// frames, which deactivates it.
		SetMotionInfo( _state, string.Empty, -1, _loopFrame, 0 );
	}
	
	// ダウンに落ちる時のモーション定義と被ダウンに必要なデータ
	public void SetBlowOffInfo( int _loopFrame0, HitType _hitType )
	{
		if( m_Animator != null ) {
			// Uses whole seconds modulo 3 to pick 0, 1 or 2; for example, a time of 7.4 gives 7 %
			// 3 = 1.
			m_Animator.SetFloat( "HitBendBackType", (int)Time.time % 3 );
			m_Animator.SetInteger( "HitType", (int)_hitType );
		}
		
		ChangeState( UnitState.HitStart );

		// Only BLOW_OFF gets a slot 0 loop timer; for BEND_BACK, HitStartMotionFinish returns the
		// unit to Idle.
		if( _hitType == HitType.BLOW_OFF ) {
			SetLoopInfo( 0, _loopFrame0 );
		}
	}

	// レシーブのステイ用メソッド
	public void SetRecieveStayInfo( int _loopFrame0 ) {
		ChangeState( UnitState.ReceiveStay );
		SetLoopInfo( 0, _loopFrame0 );
	}
	
	// 任意のタイプ名、タイプ番号、ループフレームでアニメーションコントローラー側に情報を渡す
	private void SetMotionInfo( UnitState _state, string _typeName, int _typeInt, int _loopFrame0, int _loopFrame1 )
	{
		ChangeState( _state );
		
		// The integer is written only when the name is non-empty and the value is positive.
		if( m_Animator != null && _typeName != string.Empty && 0 < _typeInt ) {
			m_Animator.SetInteger( _typeName, _typeInt );
		}
		SetLoopInfo( 0, _loopFrame0 );
		SetLoopInfo( 1, _loopFrame1 );
		
		switch( _state ) {
		case UnitState.HitStart:
			if( _typeInt == (int)HitType.BEND_BACK ) {
				StartCoroutine( BreakBoolFragInstant( UnitState.Idle ) );
			}
			break;
		}
	}
	
	private IEnumerator BreakBoolFragInstant( UnitState _state )
	{
		// Waits one frame, so the entered state's bool stays true for at least a frame before
		// ChangeState clears it.
		yield return 0;
		ChangeState( _state );
	}
	
	// ループモーション情報を登録する
	private void SetLoopInfo( int _key, int _loopFrame )
	{
		// A negative value is only logged; the line below then treats it as no loop.
		if( _loopFrame < 0 ) {
			BattleDebug.LogError( "_loopFrame: " + _loopFrame );
		}

		// A loop frame of 20 at frame 100 ends at 120. A value of 0 or less disables the slot and
		// leaves the old end frame, which Update ignores.
		m_DoLoop[_key] = 0 < _loopFrame ? true : false;
		if( m_DoLoop[_key] == true ) {
			m_LoopEndFrame[_key] = _loopFrame + BattleTime.currentBattleFrame;
		}
		
		if( m_Animator != null ) {
			m_Animator.SetBool("IsLooping" + _key, m_DoLoop[_key]);
		}
	}

	// 色変更
	public void SetColor( Color col )
	{
		// Passes this GameObject so UnitBase colors this model.
		m_UnitBase.SetColor( this.gameObject, col );
	}

	/// カットイン用テクスチャのセット.
	public void SetCutIntexture( Texture2D tex, Texture2D alpha ) {
		m_CutInTexture		= tex;
		m_CutInTexture_alpha = alpha;
	}

	/// animator に対して bool で値を設定する
	public void SetBool( string key, bool flag ) {
		if( m_Animator != null ) {
			m_Animator.SetBool( key, flag );
		}

	}
}
