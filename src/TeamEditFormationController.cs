/*
 * Lays out up to six unit icons on inside and outside squares of a formation screen, lets the
 * player drag, swap and tap them, and writes the layout into a buffered copy of the team data.
 * Squares and a pool of six icons arrive through the LinkPrefab receivers, which must run before
 * SetData or SetTeamData, since those walk the square lists and the pool. SetData copies the team
 * dictionary and SetTeamData fills squares from the chosen team's formation. Drag and click
 * callbacks then move icons between squares, and CheckAfterUnitRelease writes the layout back,
 * refreshes Cosmo field values and reports whether any team differs from
 * RuntimeData.dictTeamDataCache. An icon is held either by a square's CurrentUnit or by the pool
 * list.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using ElveVia;
using Cosmicball;

public class TeamEditFormationController : CMNBehaviour
{
	#region member variables
	/// <summary>
	/// Bounds every loop over formations and unitArray, and sets the size of the icon pool.
	/// </summary>
	const int MEMBER_NUMBER = 6;
	/// <summary>
	/// Once this many inside squares are occupied, the empty inside squares are disabled, and
	/// OnFieldDragOver and OnFieldClick refuse disabled squares.
	/// </summary>
	const int INSIDE_MEMBER_NUMBER = 3;

	[DisplayName("ドラッグ時の拡大率")]
	[SerializeField]
	float m_DragScale = 1.17f;

	[DisplayName("内野が空のときに表示します")]
	[SerializeField]
	GameObject m_InsideEmpty;

	[DisplayName("外野が空のときに表示します")]
	[SerializeField]
	GameObject m_OutsideEmpty;

	// フィールド立ち位置管理クラス
	class SquareField
	{
		public SquareField( TeamEditFormationField field, bool isInside, int number ) { Field = field;  IsInside = isInside; Number = number; }
		public TeamEditDragDropUnit CurrentUnit { get; set; }
		public TeamEditFormationField Field { get; private set;}
		public int Number { get; private set; }
		public Vector3 Position { get { return Field.transform.position; } }
		public bool IsInside { get; private set; } 
	}

	// 内野のフィールド配列
	List<SquareField> m_InSideFieldList;

	// 外野のフィールド配列
	List<SquareField> m_OutSideFieldList;

	// プールされたドラッグ用ユニットアイコン
	List<TeamEditDragDropUnit> m_DragItemPoolList;

	// ドラッグを開始するフィールド
	SquareField m_DragStartField;

	// 操作中のユニットマネージャー
	TeamEditDragDropUnit m_CurrentDragUnit;

	// ドロップの目的地
	TeamEditFormationField m_DropPurpose;
	/// <summary>
	/// m_DropNext is set when a drag enters a field and cleared when the drag leaves that field.
	/// Each drag move copies it into m_DropPurpose, which release reads, so leaving a field and
	/// moving again drops the target.
	/// </summary>
	TeamEditFormationField m_DropNext;


	// ユニット辞書
	Dictionary<int, UnitData> m_UnitDict;

	// チーム辞書キャッシュ
	Dictionary<int, TeamData> m_TeamDict;

	// 現在表示しているチームデータ
	TeamData m_CurrentTeam;

	// 全ユニット表示用のリスト
	List<UnitData> m_OriginUnitList;
	/// <summary>
	/// Scratch lists for IsChangeMember, cleared and refilled on every call.
	/// </summary>
	List<UnitData> m_EditUnitList;


	// ステータス変更時のコールバック
	public System.Action<UnitData> OnUnitViewChange { private get; set; }
	// フォーメーション変更時のコールバック
	public System.Action<bool> OnChangeFormation { private get; set; }

	// コントローラーの状態
	TeamEditController.EStatus m_ControllerStatus;

	// ユニットを変更ダイアログ関連
	public System.Action<Dictionary<int, TeamData> , TeamData, UnitData, int > ChangeUnitAction 
	{
		// Receives the edit dictionary, the shown team, the tapped unit (null when an empty square
		// was tapped) and the square's position number.
		private get;
		set;
	}
	public System.Action<UnitData> OpenUnitDetailAction
	{
		private get;
		set;
	}

	/// <summary>
	/// Switches the info panel. Handlers pass TEAM_CHART after a change settles and UNIT_STATUS
	/// while a unit is pressed or dragged.
	/// </summary>
	public System.Action<EInfoViewMode> ChangeStatusView { private get; set; }

	/// <summary>
	/// Called with true when a drag starts and with false when the delayed collider re-enable runs.
	/// </summary>
	public System.Action<bool> SetLockButtonFlag { private get; set; }

	public enum EInfoViewMode
	{
		TEAM_CHART,
		UNIT_STATUS,
		UNIT_CF,
	};

	/// <summary>
	/// Returns the buffered copy held in m_TeamDict, not the object passed to SetTeamData.
	/// </summary>
	public TeamData CurrentTeam  
	{
		get { return m_CurrentTeam; }
	}
	public Dictionary<int, TeamData> CurrentEditTeamDict
	{
		get { return m_TeamDict; }
	}
	
	/// <summary>
	/// Starts true and is set true again by each edit action. Only SetFromAuto clears it.
	/// </summary>
	bool m_ShouldAutoFormationDialog;
	public bool ShouldAutoFormationDialog
	{
		get { return m_ShouldAutoFormationDialog; }
	}
	#endregion

	#region MonoBehaviour methods

	// Use this for initialization
	protected void Awake()
	{
		m_ShouldAutoFormationDialog = true;

		m_OriginUnitList = new List<UnitData>();
		m_EditUnitList = new List<UnitData>();
	}
	#endregion

	/// <summary>
	/// チームデータの配列とユニット一括辞書（ID,データ）の参照をプロパティにビューコントローラに格納して、チーム情報ビューを最新の状態に
	/// </summary>
	public void SetData( Dictionary<int, TeamData> teamDict, Dictionary<int, UnitData> unitDict, TeamData currentTeam, int selPos = -1 )
	{
		// The dictionary is copied only while the buffer is null, so a repeated SetData keeps
		// unsent edits. ReleaseTeamData makes the next call copy again. The unit dictionary is
		// replaced on every call.
		if( m_TeamDict == null ) //まだ閉じたり、違うとこから遷移しておらず、使用しているときは値をセットしない
		{
			m_TeamDict = CreateDictTeamCopy( teamDict );
		}
		m_UnitDict = unitDict;

		// Returns without changes if currentTeam's id is not in the buffer.
		SetTeamData( currentTeam, selPos );

	}

	public void SetFromAuto()
	{
		m_ShouldAutoFormationDialog = false;
	}

	public void ReleaseTeamData()
	{
		// Clearing the buffer makes IsChangeTeamData return false and SetTeamData return early
		// until SetData copies again.
		m_CurrentTeam = null;
		m_TeamDict = null;
	}



	/// <summary>
	/// フォーメーションを反映させたデータを作成
	/// </summary>
	void WriteToTeamData( TeamData team, Dictionary<int, UnitData> dictUnit )
	{
		//配置チェックを取得
		List<SquareField> sqList = GetOnUnitSquareFieldList();

		// Detaches the old members first: their team_id becomes 0 and every slot is emptied, so a
		// unit moved away does not stay in two slots.
		for( int i = 0; i < MEMBER_NUMBER; ++i )
		{
			if( team.unitArray[i] != null )
			{
				team.unitArray[i].team_id = 0; //前に配備されていたユニットの所属チームを変更
			}
			team.unitArray[i] = null; //サブメンバーが重複するのを未然に防ぐ
		}

		// The squares come inside-first, then outside, in list order, which SetTeamData sorts by
		// Number. For example, with inside 1 and 3 and outside 5 occupied, formations 0 to 2 get
		// positions 1, 3 and 5, and entries 3 to 5 are zeroed below.
		int count = 0;
		foreach( SquareField sq in sqList )
		{
			team.formations[count].unit_id = sq.CurrentUnit.GetUnitData().unit_id;
			team.formations[count].position_no = sq.Number;
			++count;
			if( count >= MEMBER_NUMBER )
			{
				break;
			}
		}

		// Formation entries beyond the occupied squares are emptied, as SetUnit empties a slot.
		for( int i = count; i < MEMBER_NUMBER; ++i )
		{
			team.formations[i].unit_id = 0;
			team.formations[i].position_no = 0;
		}

		// Only the formation entries written above are placed; an id found in the unit dictionary
		// or -1 for the helper is placed, any other id leaves the slot null.
		for( int i = 0; i < count; ++i )
		{
			int unitID = team.formations[i].unit_id;
			// unitArray index i is filled from formations index i, so both arrays stay aligned.
			// team_id is set after the reset above.
			if( dictUnit.ContainsKey( unitID ) )
			{
				team.unitArray[i] = dictUnit[unitID];
				team.unitArray[i].team_id = team.team_id;
			}
			else if( unitID == -1 ) //助っ人
			{
				team.unitArray[i] = RuntimeData.HelperUnit;

				if( team.unitArray[i] == null )
				{
					team.unitArray[i] = UnitData.CreateHelperData(); //nullの場合もあるので、別のインスタンスを作る
				}

				team.unitArray[i].team_id = team.team_id;
			}
		}



		// The team menu widget is refreshed after every write so it reflects the new buffer.
		TeamMenuWidget teamMenu = WidgetEngine.GetWidget<TeamMenuWidget>();
		teamMenu.Refresh();
	}

	/// <summary>
	/// 編集されてサーバーに送信していないチームがあるかを返す
	/// </summary>
	public bool IsChangeTeamData( Dictionary<int, TeamData> dictChange = null )
	{
		// Without both the buffer and the server cache there is nothing to compare, so the result
		// is false.
		if( m_TeamDict == null || RuntimeData.dictTeamDataCache == null ) //編集している場合はバッファより先にnull
		{
			return false;
		}

		// When a dictionary is passed, it is cleared and then filled with each changed team, keyed
		// by team_id.
		if( dictChange != null ) //修正があったデータのみを 配列に入れる
		{
			dictChange.Clear();
		}

		bool retChange = false;
		foreach( TeamData t in m_TeamDict.Values )
		{
			// Teams are skipped when null, absent from the cache, or locked on either side, so
			// they never count as changed.
			if( t == null )
			{
				continue;
			}

			if( RuntimeData.dictTeamDataCache.ContainsKey( t.team_id ) == false )
			{
				continue;
			}
			
			TeamData cache = RuntimeData.dictTeamDataCache[t.team_id];
			if (cache == null) {
				continue;
			}

			if( t.IsLocked || cache.IsLocked ) { // #4090
				continue;
			}

			// Compares unit_id and position_no of the six entries. The first mismatch marks the
			// team once and stops checking that team.
			for(int i = 0; i < MEMBER_NUMBER; i++ )
			{
				if( cache.formations[i].unit_id != t.formations[i].unit_id || cache.formations[i].position_no != t.formations[i].position_no )
				{
					retChange = true;
					
					if( dictChange != null )
					{
						dictChange.Add( t.team_id, t );
					}

					break;
				}
			}
		}

		return retChange;
	}

	/// <summary>
	/// 利用しているユーザーが同一か判定し、順番も判定　キャッシュ中のデータと同じ場合はfalseを返す  変更有りだとtrue
	/// </summary>
	public bool IsChangeMember()
	{
		// Builds the unit lists of the cache and the buffer, each sorted by unit_id, and compares
		// them entry by entry with !=. Moving units between slots or teams gives the same sorted
		// list and returns false. A different count or a different unit returns true.
		SetAllUnitList( m_OriginUnitList, RuntimeData.dictTeamDataCache );
		SetAllUnitList( m_EditUnitList, m_TeamDict );

		if( m_OriginUnitList.Count != m_EditUnitList.Count )
		{
			return true;
		}

		int count = m_OriginUnitList.Count;
		for( int i = 0; i < count; ++i )
		{
			if( m_OriginUnitList[i] != m_EditUnitList[i] )
			{
				return true;
			}
		}

		return false;
	}
	/// <summary>
	/// 全ユニットのリストを作成して、ユーザーIDで昇順ソート
	/// </summary>
	void SetAllUnitList( List<UnitData> unitList , Dictionary<int, TeamData> dictTeam )
	{
		// Null teams, null unit arrays and empty slots are skipped. The sort is ascending by
		// unit_id.
		unitList.Clear();
		foreach( TeamData t in dictTeam.Values )
		{
			if( t == null || t.unitArray == null )
			{
				continue;
			}

			foreach( UnitData u in t.unitArray )
			{
				if( u == null )
				{
					continue;
				}
				unitList.Add( u );
			}
		}

		//ID順にソート
		unitList.Sort( ( u1, u2 ) => ( u1.unit_id - u2.unit_id ) ); 
	}

	

	/// <summary>
	/// データの一部表示、
	/// </summary>
	public void SetTeamData( TeamData data , int selPos = -1 )
	{
		// Each early return leaves the squares and the current team unchanged.
		if( data == null )
		{
			return;
		}

		if( data.unitArray == null )
		{
			return;
		}

		if( m_TeamDict == null || m_TeamDict.ContainsKey( data.team_id ) == false )
		{
			return;
		}

		// The displayed team is the buffered copy from m_TeamDict, not the passed object; the
		// buffered copy has its slot order formatted.
		m_CurrentTeam = m_TeamDict[data.team_id];
		// Slot order is formatted on the buffered copy before its formation is read below.
		m_CurrentTeam.FormatSlotOrder();
		m_ShouldAutoFormationDialog = true;

		// Reports the change state before the squares are rebuilt.
		if( OnChangeFormation != null )
		{
			OnChangeFormation( IsChangeTeamData() );
		}

		//すべてフィールドを空にして、アイコンをプールする
		ClearFieldDragUnit();

		//フィールドのデリゲート関数を初期化
		SetFieldDelegate();
		SetDragUnitDelegate();

		//ソート
		m_InSideFieldList.Sort( ( a, b ) => ( a.Number - b.Number ) );
		m_OutSideFieldList.Sort( ( a, b ) => ( a.Number - b.Number ) );

		// For each filled slot i, the icon goes to the square whose Number equals
		// formations[i].position_no. A slot is skipped when no square matches or the pool is
		// empty.
		UnitData[] unitData = m_CurrentTeam.unitArray;
		for( int i = 0, iMax = unitData.Length; i < iMax; ++i )
		{
			if( unitData[i] == null )
			{
				continue;
			}
			//表示するチームのユニット配列の数だけループ フィールドの立ち位置とデータの数字を比較して同じであれば

			int unitPos = m_CurrentTeam.formations[i].position_no;
			
			SquareField sq = GetSquareFieldFromNumber( unitPos );
			if (sq == null) {
				continue;
			}

			TeamEditDragDropUnit dragUnit = GetDropUnitFromPool();
			if( dragUnit == null )  //適切なのが見つからなかった場合
			{
				continue;
			}

			// The helper slot in the buffer is replaced by the runtime helper when one exists.
			if( unitData[i].IsHelper && RuntimeData.HelperUnit != null )
			{
				unitData[i] = RuntimeData.HelperUnit;
			}

			dragUnit.SetData( unitData[i] );

			//フィールド上でドロップアイテムが在る場合としない場合の処理
			if( sq != null && dragUnit != null )
			{
				sq.CurrentUnit = dragUnit;
				dragUnit.SetPosition( sq.Position );
				// selPos defaults to -1. When it equals this square's Number, the icon plays its
				// highlight animation.
				if( sq.Number == selPos )
				{
					dragUnit.ChangeAnimation(0.35f);
				}
			}
		}

		// Applies the inside limit to the freshly placed layout.
		SetInsideDisable( GetInsideMemberNumber() >= INSIDE_MEMBER_NUMBER );

		SetCosmoFieldEffect();

		// Colliders are switched on again, because a drag start switches them off.
		SetDragColliderFlag( true );

		if( ChangeStatusView != null )
		{
			ChangeStatusView( EInfoViewMode.TEAM_CHART );
		}

		// Passing null clears the selection highlight on every placed icon.
		SetUnitSelect( null );
	}


	/// <summary>
	/// コントローラの状態に合わせて、選択できるか否かの設定など
	/// </summary>
	public void SetControllerStatus( TeamEditController.EStatus status )
	{
		// Callbacks are rebound right away, because the status decides which click and press
		// handlers the squares and icons get.
		m_ControllerStatus = status;

		//フィールドのデリゲート関数を初期化
		SetFieldDelegate();
		SetDragUnitDelegate();
	}

	/// <summary>
	/// 条件の表示、非表示を切り替える
	/// </summary>
	public void SetUnitConditionVisible( bool flag )
	{
		foreach( SquareField sq in m_InSideFieldList )
		{
			if( sq.CurrentUnit != null )
			{
				sq.CurrentUnit.SetConditionVisible( flag );
			}
		}

		foreach( SquareField sq in m_OutSideFieldList )
		{
			if( sq.CurrentUnit != null )
			{
				sq.CurrentUnit.SetConditionVisible( flag );
			}
		}
		// Pooled icons are included so an icon taken later shows the same state.
		foreach( TeamEditDragDropUnit u in m_DragItemPoolList )
		{
			if( u != null )
			{
				u.SetConditionVisible( flag );
			}
		}
	}


	/// <summary>
	/// 現在表示しているチームデータのバッファコピーを作成して返す
	/// </summary>
	Dictionary<int, TeamData> CreateDictTeamCopy( Dictionary<int, TeamData> src )
	{
		// A null source returns null, which leaves m_TeamDict null so the next SetData tries to
		// copy again.
		if( src == null )
		{
			return null;
		}

		Dictionary<int, TeamData> dict = new Dictionary<int, TeamData>();

		foreach( var data in src )
		{
			// Null entries are left out, so their keys are absent from the buffer and SetTeamData
			// refuses those teams.
			if( data.Value == null ) //配列データがなぜか空に成っていた
			{
				continue;
			}

			TeamData newData = new TeamData();
			newData.CopyData( data.Value );

			dict.Add( data.Key, newData );
		}

		return dict;
	}

	#region LinkPrefab receiver
	/// <summary>
	/// LinkPrefabからドラッグ用ユニットを受け取り、プールを作成する
	/// </summary>
	public void ReceiveLinkPrefabDragItem( LinkPrefab.SendParam param )
	{
		// The pool is rebuilt on each call: the received object plus five clones under the same
		// parent gives six icons, all inactive.
		m_DragItemPoolList = new List<TeamEditDragDropUnit>();

		param.gmo.name = "DragEditUnit_0";
		m_DragItemPoolList.Add( param.gmo.GetComponent<TeamEditDragDropUnit>() );

		for( int i = 1; i < MEMBER_NUMBER; ++i )
		{
			var copy = Instantiate( param.gmo ) as GameObject;
			copy.name = "DragEditUnit_" + i;
			copy.transform.parent = param.gmo.transform.parent;
			m_DragItemPoolList.Add( copy.GetComponent<TeamEditDragDropUnit>() );
		}

		foreach( var item in m_DragItemPoolList )
		{
			item.gameObject.SetActive( false );
		}
	}

	public void ReceiveLinkPrefabInsideField( LinkPrefab.SendParam param )
	{
		// Each call adds one square with the number sent by LinkPrefab. The list is created on
		// first use.
		if( m_InSideFieldList == null )
		{
			m_InSideFieldList = new List<SquareField>();
		}
		TeamEditFormationField field = param.gmo.GetComponent<TeamEditFormationField>();
		m_InSideFieldList.Add( new SquareField( field, true, param.number ) );
	}

	public void ReceiveLinkPrefabOutsideField( LinkPrefab.SendParam param )
	{
		if( m_OutSideFieldList == null )
		{
			m_OutSideFieldList = new List<SquareField>();
		}
		TeamEditFormationField field = param.gmo.GetComponent<TeamEditFormationField>();
		// Outside squares are set to 0 once here, because SetCosmoFieldEffect and
		// SetCosmoFieldIfChange only update inside squares.
		field.SetCFValue( 0 );
		m_OutSideFieldList.Add( new SquareField( field, false, param.number ) );

	}

	#endregion
	#region private methods 上はデータ管理や処理、関数

	/// <summary>
	/// 配置されているスクエアフィールドのリストを返す
	/// </summary>
	List<SquareField> GetOnUnitSquareFieldList()
	{
		// Inside squares come first, then outside, each in list order. WriteToTeamData relies on
		// this order.
		List<SquareField> ret = new List<SquareField>( MEMBER_NUMBER );

		foreach( SquareField sq in m_InSideFieldList )
		{
			if( sq.CurrentUnit != null )
			{
				ret.Add( sq );
			}
		}

		foreach( SquareField sq in m_OutSideFieldList )
		{
			if( sq.CurrentUnit != null )
			{
				ret.Add( sq );
			}
		}

		return ret;
	}

	/// <summary>
	/// ドロップアイテムのプールから空いているものを取る
	/// </summary>
	TeamEditDragDropUnit GetDropUnitFromPool()
	{
		// Takes the front icon and activates it. Returns null when the pool is empty.
		if( m_DragItemPoolList.Count == 0 )
		{
			return null;
		}

		TeamEditDragDropUnit ret = m_DragItemPoolList[0];
		m_DragItemPoolList.RemoveAt( 0 );

		ret.gameObject.SetActive( true );

		return ret;
	}

	/// <summary>
	/// フィールドのデリゲートを再設定
	/// </summary>
	void SetFieldDelegate()
	{
		foreach( SquareField sq in m_InSideFieldList )
		{
			SetFieldDelegate( sq );
		}
		foreach( SquareField sq in m_OutSideFieldList )
		{
			SetFieldDelegate( sq );
		}
	}

	/// <summary>
	/// フィールドのデリゲートを再設定
	/// </summary>
	void SetFieldDelegate( SquareField sq )
	{
		if( sq == null || sq.Field == null )
		{
			return;
		}

		sq.Field.DragOverFunction = OnFieldDragOver;
		sq.Field.DragOutFunction = OnFieldDragOut;
		// In edit status, a square click opens unit change. Otherwise it returns the panel to the
		// team chart.
		if( m_ControllerStatus == TeamEditController.EStatus.StatusEdit )
		{
			sq.Field.ClickFunction = OnFieldClick;
		}
		else
		{
			sq.Field.ClickFunction = ToTeamChart;
		}
	}
	/// <summary>
	/// ドラッグユニットのデリゲートを再設定
	/// </summary>
	void SetDragUnitDelegate()
	{
		//プールされているユニット
		foreach( TeamEditDragDropUnit unit in m_DragItemPoolList )
		{
			SetDragUnitDelegate( unit );
		}
		//置いてあるユニット
		foreach( SquareField sq in m_InSideFieldList )
		{
			SetDragUnitDelegate( sq.CurrentUnit );
		}
		foreach( SquareField sq in m_OutSideFieldList )
		{
			SetDragUnitDelegate( sq.CurrentUnit );
		}
	}
	/// <summary>
	/// ドラッグユニットのデリゲートを再設定
	/// </summary>
	void SetDragUnitDelegate( TeamEditDragDropUnit unit )
	{
		if( unit == null )
		{
			return;
		}

		unit.DragStartFunction = OnUnitDragStart;
		unit.DragReleaseFunction = OnUnitDragRelease;
		unit.DragMoveFunction = OnUnitDragMove;
		// Outside edit status a click does nothing, a press only shows the unit, and dragging is
		// turned off below.
		if( m_ControllerStatus == TeamEditController.EStatus.StatusEdit )
		{
			unit.ClickFunction = OnUnitChange;
			unit.LongPressFunctin = OnUnitDetail;
			unit.PressFunction = OnUnitPress;
		}
		else
		{
			unit.ClickFunction = null;
			unit.LongPressFunctin = OnUnitDetail;
			unit.PressFunction = OnUnitPressView;
		}

		unit.SetDragEnable( m_ControllerStatus == TeamEditController.EStatus.StatusEdit );
	}


	/// <summary>
	/// ポジション(No.)からSquareFieldを取得 存在しない場合 は null を返す
	/// </summary>
	SquareField GetSquareFieldFromNumber( int number )
	{
		// Inside squares are searched first, so a number used on both sides resolves to the inside
		// square.
		foreach( SquareField sq in m_InSideFieldList )
		{
			if( sq.Number == number )
			{
				return sq;
			}
		}
		foreach( SquareField sq in m_OutSideFieldList )
		{
			if( sq.Number == number )
			{
				return sq;
			}
		}

		return null;
    }

	/// <summary>
	/// フィールドからSquereFieldを取得
	/// </summary>
	SquareField GetSquareField( TeamEditFormationField field )
	{
		foreach( SquareField sq in m_InSideFieldList )
		{
			if( sq.Field == field )
			{
				return sq;
			}
		}
		foreach( SquareField sq in m_OutSideFieldList )
		{
			if( sq.Field == field )
			{
				return sq;
			}
		}

		return null;
	}

	/// <summary>
	/// ユニットからSquereFieldを取得
	/// </summary>
	SquareField GetSquareField( TeamEditDragDropUnit unit)
	{
		// A null unit matches the first empty square.
		foreach( SquareField sq in m_InSideFieldList )
		{
			if( sq.CurrentUnit == unit )
			{
				return sq;
			}
		}
		foreach( SquareField sq in m_OutSideFieldList )
		{
			if( sq.CurrentUnit == unit )
			{
				return sq;
			}
		}
		return null;
	}

	/// <summary>
	/// アニメーションが終わったあとに起動できないので直前にオンにします。
	/// 全部のユニットドラッグ判定を制御
	/// </summary>
	System.Collections.IEnumerator yieldSetDragColliderFlag( bool flag, float delay )
	{
		// The wait lets the move animations (at most 0.15 s, or 0.07 s delay plus 0.05 s) finish
		// before icons can be dragged again. The buttons are unlocked only here.
		yield return new WaitForSeconds( delay );
		SetDragColliderFlag( flag );

		if (SetLockButtonFlag != null) {
			SetLockButtonFlag( false );
		}
	}

	/// <summary>
	/// 全部のユニットドラッグ判定を制御
	/// </summary>
	void SetDragColliderFlag( bool flag )
	{
		foreach( SquareField sq in m_InSideFieldList )
		{
			if( sq.CurrentUnit != null )
			{
				sq.CurrentUnit.SetDragColliderFlag( flag );
			}
		}
		foreach( SquareField sq in m_OutSideFieldList )
		{
			if( sq.CurrentUnit != null )
			{
				sq.CurrentUnit.SetDragColliderFlag( flag );
			}
		}
	}
        

	/// <summary>
	/// 内側の人数を返す
	/// </summary>
	int GetInsideMemberNumber()
	{
		int count = 0;

		foreach( SquareField sq in m_InSideFieldList )
		{
			if( sq.CurrentUnit != null )
			{
				++count;
			}
		}

		return count;
	}

	/// <summary>
	/// 外側の人数返す
	/// </summary>
	int GetOutsideMemberNumber()
	{
		int count = 0;

		foreach( SquareField sq in m_OutSideFieldList )
		{
			if( sq.CurrentUnit != null )
			{
				++count;
			}
		}

		return count;
	}

	/// <summary>
	/// 内側を無効状態にする
	/// </summary>
	void SetInsideDisable( bool flag )
	{
		// Occupied inside squares are always enabled. Empty ones take the flag.
		foreach( SquareField sq in m_InSideFieldList )
		{
			if( sq.CurrentUnit == null )
			{
				sq.Field.SetDiableFlag( flag );
			}
			else
			{
				sq.Field.SetDiableFlag( false );
			}
		}
	}

	/// <summary>
	/// フィールドからユニットを開放してプールに戻す
	/// </summary>
	void ClearFieldDragUnit()
	{
		// Gets the occupied squares before any are cleared, then deactivates each icon and returns
		// it to the pool.
		List<SquareField> sqList = GetOnUnitSquareFieldList();

		foreach( SquareField sq in sqList )
		{
            sq.CurrentUnit.gameObject.SetActive( false );	
			m_DragItemPoolList.Add( sq.CurrentUnit );
			sq.CurrentUnit = null;
		}
	}

	/// <summary>
	/// ユニットの挙動制御が全て終わったので、平行してチェック
	/// </summary>
	void CheckAfterUnitRelease()
	{
		// The order matters: the buffer is written before the Cosmo values and the change check,
		// since both read the newly written formation.
		SetInsideDisable( GetInsideMemberNumber() >= INSIDE_MEMBER_NUMBER );
		WriteToTeamData( m_CurrentTeam, m_UnitDict );
		
		SetCosmoFieldEffect();

		if( OnChangeFormation != null )
		{
			OnChangeFormation( IsChangeTeamData() );
		}

		// Ends the drag, so OnUnitDragStart accepts the next one.
		m_DragStartField = null;

		if( ChangeStatusView != null )
		{
			ChangeStatusView( EInfoViewMode.TEAM_CHART );
		}

		SetUnitSelect( null );

		// Collider re-enable is delayed; see yieldSetDragColliderFlag.
		StartCoroutine ( yieldSetDragColliderFlag( true, 0.16f ) );
	}

	/// <summary>
	/// コスモフィールドの数値をセットする
	/// </summary>
	void SetCosmoFieldEffect()
	{
		// The value for index i comes from the team's effect at that index of the sorted inside
		// list. With no current team, every square shows 0.
		for( int i = 0, iMax = m_InSideFieldList.Count; i < iMax; ++i )
		{
			int cf = 0;
			if( m_CurrentTeam != null )
			{
				cf = m_CurrentTeam.GetCosmicFieldEffect( i );
			}
			m_InSideFieldList[i].Field.SetCFValue( cf );
		}
	}

	/// <summary>
	/// コスモフィールドの数値をセットする　変更後の数値を取得
	/// </summary>
	void SetCosmoFieldIfChange( SquareField changeSq )
	{
		// Previews inside Cosmo values while a drag hovers a square. A null square means the drag
		// left a field.
		if( ChangeStatusView != null && changeSq != null )
		{
			ChangeStatusView( EInfoViewMode.UNIT_STATUS );
		}

		// Only a drag that crosses between inside and outside changes the inside members. Any
		// other case shows the team's stored values.
		if( changeSq == null || m_DragStartField == null || m_DragStartField.IsInside == changeSq.IsInside )
		{
			//ドラッグでの変更ではないので、表示をもとに戻す
			SetCosmoFieldEffect();
			return;
		}


		//ドロップアイテムが一つでもある場合はそのユニットデータを、ない場合はドラッグ中のユニットデータを取り入れる
		List<UnitData> unitList = new List<UnitData>();

		// For outside to inside, the dragged unit joins and the target's occupant leaves. For
		// inside to outside, the target's occupant joins and the dragged unit leaves. For example,
		// dragging inside unit A onto outside square B gives B plus every inside unit except A.
		if( m_DragStartField.IsInside == false )
		{
			unitList.Add( m_DragStartField.CurrentUnit.GetUnitData() );
		}
		else if( changeSq.CurrentUnit != null )
		{
			unitList.Add( changeSq.CurrentUnit.GetUnitData() );
		}

		//それ以外のコスモフィールドに関係するフィールドを足す

		foreach( SquareField sq in m_InSideFieldList )
		{
			if( sq.CurrentUnit == null )
			{
				continue;
			}
			if( sq == m_DragStartField && m_DragStartField.IsInside == true )
			{
				continue;
			}
			if( sq == changeSq && changeSq.IsInside == true )
			{
				continue;
			}
			unitList.Add( sq.CurrentUnit.GetUnitData() );
		}

		//ユニットデータからコスモフィールドの合計値を計算
		for( int i = 0, iMax = m_InSideFieldList.Count; i < iMax; ++i )
		{
			// Each inside index gets the sum of the listed units' effects at that index. Null unit
			// data adds nothing.
			int cosmoField = 0;

			foreach( UnitData u in unitList )
			{
				if( u == null )
				{
					continue;
				}

				cosmoField += u.GetCosmicFieldEffect( i );
			}

			m_InSideFieldList[i].Field.SetCFValue( cosmoField );
		}
	}
	/// <summary>
	/// ドラッグしていないユニットの時はアルファ状態を変化させます。
	/// </summary>
	public void SetUnitAlphaAnimation( bool flag, TeamEditDragDropUnit currentDrag = null )
	{
	}

	/// <summary>
	/// ユニット選択状態を更新する unitにnullを指定すると すべて解除
	/// </summary>
	public void SetUnitSelect( UnitData unit )
	{
		// Null clears the highlight everywhere. Otherwise only icons holding that exact unit data
		// are highlighted.
		foreach( SquareField sq in m_InSideFieldList )
		{
			if( sq == null || sq.CurrentUnit == null )
			{
				continue;
			}
            
			sq.CurrentUnit.SetSelectFlag( unit != null && sq.CurrentUnit.GetUnitData() == unit );
		}

		foreach( SquareField sq in m_OutSideFieldList )
		{
			if( sq == null || sq.CurrentUnit == null )
			{
				continue;
			}

			sq.CurrentUnit.SetSelectFlag( unit != null && sq.CurrentUnit.GetUnitData() == unit );
		}
	}
	#endregion

	#region private delegate method

	/// <summary>
	/// ドラッグ開始時のデリゲート メソッド
	/// </summary>
	void OnUnitDragStart( TeamEditDragDropUnit unit )
	{
		// Only one drag is tracked at a time. A start is ignored until CheckAfterUnitRelease
		// clears m_DragStartField.
		if( m_DragStartField != null ) //念の為
		{
			return;
		}

		m_DragStartField = GetSquareField( unit );
		// Turning off every placed icon's collider keeps other icons from starting a drag.
		SetDragColliderFlag( false );

		if (m_DragStartField.IsInside) {
			SetUnitAlphaAnimation( true, unit );
		}

		if( ChangeStatusView != null )
		{
			ChangeStatusView( EInfoViewMode.UNIT_STATUS );
		}
		if (SetLockButtonFlag != null) {
			SetLockButtonFlag( true );
		}

		m_ShouldAutoFormationDialog = true;
	}

	/// <summary>
	/// ドラッグ中の移動中メソッド
	/// </summary>
	public void OnUnitDragMove( TeamEditDragDropUnit unit )
	{
		// Moves of any icon other than the one on the drag start square are ignored.
		if( m_DragStartField == null || unit != m_DragStartField.CurrentUnit )
		{
			return;
		}

		unit.transform.localScale = Vector3.one * m_DragScale;
		m_DropPurpose = m_DropNext;
	}

	/// <summary>
	/// 詳細画面
	/// </summary>
	public void OnUnitDetail( TeamEditDragDropUnit unit )
	{
		SEPlayer.Play( "se_045_battle_line_cursor" , 1.0f , 1.0f , false );

		UnitData data = unit.GetUnitData();
		// Unit details open only for data with item_id above 0.
		if (OpenUnitDetailAction != null && data != null && data.item_id > 0) { //コンテンツ002で空のデータで見ようとするとエラー
			OpenUnitDetailAction( data );
		}
	}

	/// <summary>
	/// ドラッグ終了時
	/// </summary>
	void OnUnitDragRelease( TeamEditDragDropUnit unit )
	{
		if( m_DragStartField == null )
		{
			return;
		}

		SetUnitAlphaAnimation( false, unit );

		SEPlayer.Play( "se_045_battle_line_cursor" , 1.0f , 1.0f , false );

		// The target is read and both drop fields are cleared before branching. A target that
		// matches no square gives null.
		SquareField field = GetSquareField( m_DropPurpose );
		m_DropPurpose = null;
		m_DropNext = null;

		//なんらかの理由でドロップした先が変更できる場所ではない時はドラッグ大移動のみ
		if( field == null || m_DragStartField == field )
		{
			if( m_DragStartField != null )
			{
				unit.SetMoveAnimation( m_DragStartField.Position, 0.15f, 0.0f );
			}

			CheckAfterUnitRelease();
			return;
		}

		// An empty target takes the icon and the start square becomes empty.
		if( field.CurrentUnit == null )
		{
			field.CurrentUnit = unit;
			unit.SetMoveAnimation( field.Position, 0.05f, 0.0f );
			m_DragStartField.CurrentUnit = null;

			CheckAfterUnitRelease();
			return;
		}

		// Swap: the occupant jumps to the start square and is scaled up. Then both icons animate
		// into place, the start square's icon after a 0.07 s delay.
		field.CurrentUnit.transform.localScale = Vector3.one * m_DragScale;

		//交換する場合
		field.CurrentUnit.transform.position = m_DragStartField.Position;

		var temp = m_DragStartField.CurrentUnit;
		m_DragStartField.CurrentUnit = field.CurrentUnit;
		field.CurrentUnit = temp;

		m_DragStartField.CurrentUnit.SetMoveAnimation( m_DragStartField.Position, 0.05f, 0.07f );	
		field.CurrentUnit.SetMoveAnimation( field.Position, 0.05f, 0.0f );

		CheckAfterUnitRelease();
	}
  
	/// <summary>
	/// チームチャートの状態で、長押しか、ドラッグなしのタップ時
	/// </summary>
	void OnUnitPress( TeamEditDragDropUnit unit )
	{
		// With the inside limit reached, pressing an inside unit enables the empty inside squares,
		// since moving within the inside keeps the count. Pressing an outside unit disables them.
		SquareField field = GetSquareField( unit );
		
		if( GetInsideMemberNumber() >= INSIDE_MEMBER_NUMBER )
		{
			SetInsideDisable( !field.IsInside );
		}
        
		if( OnUnitViewChange != null )
		{
			OnUnitViewChange( unit.GetUnitData() );
		}


		// Clears drop targets left from an earlier hover.
		m_DropPurpose = null;
		m_DropNext = null;
	}

	/// <summary>
	/// チームチャートで表示フレグをかえるだけ
	/// </summary>
	void OnUnitPressView( TeamEditDragDropUnit unit )
	{
		if( OnUnitViewChange != null )
		{
			OnUnitViewChange( unit.GetUnitData() );
		}

		// The unit is highlighted only when the view callback is set.
		if( ChangeStatusView != null )
		{
			ChangeStatusView( EInfoViewMode.UNIT_STATUS );
			SetUnitSelect( unit.GetUnitData() );
		}
	}

	void OnUnitChange( TeamEditDragDropUnit unit )
	{
		// The buffer is written before the handler runs, so the handler sees the current layout.
		SetInsideDisable( GetInsideMemberNumber() >= INSIDE_MEMBER_NUMBER );

		SquareField changeField = GetSquareField( unit );

		//フォーメーションの変更をバッファに書いたデータに反映
		WriteToTeamData( m_CurrentTeam, m_UnitDict );
		//キャラ変更時のハンドラーを呼ぶ
		if( ChangeUnitAction != null )
		{
			// The tapped unit's square number tells the handler which position to replace.
			ChangeUnitAction( m_TeamDict, m_CurrentTeam, unit.GetUnitData(), changeField.Number );
		}

		m_ShouldAutoFormationDialog = true;
	}

	/// <summary>
	/// フィールドにドラッグユニットがオーバーした時
	/// </summary>
	bool OnFieldDragOver( TeamEditFormationField field )
	{
		SquareField sq = GetSquareField( field );

		if( m_DragStartField == null )
		{
			return false;
		}

		// A disabled square refuses the drag and does not become a target.
		if( sq.Field.IsDisable() || m_DragStartField == null )
		{
			return false;
		}

		if( sq.IsInside )
		{
			SetUnitAlphaAnimation( true, m_DragStartField.CurrentUnit );
		} 
		else if( !sq.IsInside && !m_DragStartField.IsInside )
		{
			SetUnitAlphaAnimation( false, m_DragStartField.CurrentUnit );
		}

		// Previews the Cosmo values as if the drop happened here.
		SetCosmoFieldIfChange( sq );

		m_DropPurpose = field;
		m_DropNext = field;

		return true;
	}
    /// <summary>
    /// ドロップしたフィールドからしたから外れた時
    /// </summary>
    bool OnFieldDragOut( TeamEditFormationField field )
    {
        if( m_DragStartField == null )
        {
            return false;
        }

        // The next drag move clears m_DropPurpose only when the drag leaves the current target.
        if( m_DropPurpose == field )
        {
            m_DropNext = null;
        }

        // Restores the team's stored Cosmo values.
        SetCosmoFieldIfChange( null );

        return true;
    }

    bool OnFieldClick( TeamEditFormationField field )
	{
		// Disabled squares, such as empty inside squares at the limit, ignore clicks.
		if( field.IsDisable() )
		{
			return false;
		}


		SquareField sq = GetSquareField( field );

		WriteToTeamData( m_CurrentTeam, m_UnitDict );

		if( ChangeUnitAction != null )
		{
			// A null unit tells the handler an empty square was tapped.
			ChangeUnitAction( m_TeamDict, m_CurrentTeam, null, sq.Number );
		}

		m_ShouldAutoFormationDialog = true;

		return true;
	}

	bool ToTeamChart( TeamEditFormationField field )
	{

		if( ChangeStatusView != null )
		{
			ChangeStatusView( EInfoViewMode.TEAM_CHART );
		}

		SetUnitSelect( null );

		// Always returns false after resetting the panel and the selection.
		return false;
	}
	#endregion
}
