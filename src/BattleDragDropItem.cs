/*
 * Extends the NGUI drag-drop item so that dragging also drives particle effects and reports
 * movement and release to callbacks. Effect groups are registered by number, either from a
 * LinkPrefab message or by finding a child named with the "PS_" prefix plus the number. Each
 * group's particle systems are stored in m_EffectList with playOnAwake turned off. EffectChange
 * stops the group recorded in m_EffectNo and plays the requested one, and drag start switches to
 * m_FirstEffectNo. With cloneOnDrag set, StartDragging hands the callbacks and effect groups to
 * the clone before the clone's drag start plays an effect, and EffectStop can destroy the object
 * once its particles finish.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class BattleDragDropItem : UIDragDropItem
{
    /// <summary>
    /// AddEffectList renames each registered group to this prefix plus its number, which is the
    /// name SearchParticleSystemObject looks up; for example, number 3 gives "PS_3".
    /// </summary>
    private const string	m_PSName = "PS_";

    #region Serialize変数
    /// <summary>
    /// 初期エフェクト.
    /// </summary>
	[SerializeField,DisplayName("初期エフェクト番号")] private int m_FirstEffectNo;
    #endregion

    #region private変数
	private Action<BattleDragDropItem>	m_FuncDragDropMove;
	private Action<BattleDragDropItem>	m_FuncDragDropRelease;
	
	private ParticleSystem[]	m_PartSysList;

    private Dictionary<int, ParticleSystem[]> m_EffectList = new Dictionary<int, ParticleSystem[]>();
    /// <summary>
    /// -1 means no group is current, both at start and after EffectStop.
    /// </summary>
    private int m_EffectNo = -1;
    #endregion


    /// <summary>
    /// エフェクトリストをゲット.
    /// </summary>
    public void ReceiveLinkPrefab(LinkPrefab.SendParam param)
    {
        AddEffectList(param.gmo, param.number);
    }

    /// <summary>
    /// //プレハブ内のPSを探して名前を変更.
    /// </summary>
    /// <param name="obj"></param>
    /// <param name="no"></param>
    public void SearchParticleSystemObject(GameObject obj, int no)
    {
        int picIndex = 0;
        // This builds the same name that AddEffectList gave the group, so a copy of a renamed
        // object still has a child under this name.
        string name = m_PSName + no.ToString();//検索する名前を作って
        GameObject result = CMNUtil.SearchGroup(name, obj.transform, ref picIndex, 0);
        AddEffectList(result, no);// リスト追加
    }

    /// <summary>
    /// リストに追加.
    /// </summary>
    /// <param name="obj"></param>
    /// <param name="no"></param>
    private void AddEffectList(GameObject obj,int no)
    {
        // Passing true also collects particle systems on inactive children, which are activated
        // later when a drag starts.
        ParticleSystem[] partSysList = obj.GetComponentsInChildren<ParticleSystem>(true);
        if (partSysList != null)
        {
            foreach (ParticleSystem partSys in partSysList)
            {//プレイオンアウェイクを殺す
                partSys.playOnAwake = false;//シーン読み込み時にPSが出ちゃうので止める
            }
            obj.name = m_PSName + no.ToString();
            // Dictionary.Add throws if this number is already registered, so each number can be
            // added only once per item.
            m_EffectList.Add(no, partSysList);
        }
    }

	/// <summary>
	/// Either callback may be null; that event is then just not reported.
	/// </summary>
	public void SetData(Action<BattleDragDropItem> funcMove,Action<BattleDragDropItem> funcRelease)
	{
		m_FuncDragDropMove 		= funcMove;
		m_FuncDragDropRelease	= funcRelease;
	}
	
	/// <summary>
	/// These public wrappers let BattleDragDropTarget, on another object, call the base class's
	/// protected input handlers.
	/// </summary>
	public void Press(bool isPressed){
		OnPress(isPressed);
	}
	
	// ドラッグ開始.
	public void DragStart()
	{
		OnDragStart();
	}
	
	// ドラッグ中.
	public void Drag(Vector2 delta)
	{
		OnDrag(delta);
	}
	
	// ドラッグ終了.
	public void DragEnd()
	{
		OnDragEnd();
	}
	
	/// <summary>
	/// ドラッグ開始.ボタンの.
	/// </summary>
	protected override void StartDragging()
	{
		// A drag already in progress is not started again.
		if (!mDragging)
		{
			if (cloneOnDrag)
			{
				// The clone is created under the same parent and takes over the current touch, so
				// the clone is what moves while this item stays in place.
				GameObject clone = NGUITools.AddChild(transform.parent.gameObject, gameObject);
				clone.transform.localPosition = transform.localPosition;
				clone.transform.localRotation = transform.localRotation;
				clone.transform.localScale = transform.localScale;

				UIButtonColor b = clone.GetComponent<UIButtonColor>();
				if (b != null) b.defaultColor = GetComponent<UIButtonColor>().defaultColor;
				
				UICamera.currentTouch.dragged = clone;
				
				BattleDragDropItem item = clone.GetComponent<BattleDragDropItem>();
				item.mDragging = true;
				item.Start();
				// The callbacks are private fields, so they are copied by hand to make the clone
				// report to the same handlers.
				item.m_FuncDragDropMove	 		= m_FuncDragDropMove;
				item.m_FuncDragDropRelease		= m_FuncDragDropRelease;

                //センダーの中身がなくなる前にエフェクトを引き継ぎます.
                //引き継がないと、転送したアイテムのエフェクトが再生されない
                foreach (var data in m_EffectList)
                {
                    if (data.Value != null)
                    {
                        item.SearchParticleSystemObject(clone, data.Key);
                    }
                }

                //アイテムオブジェクトの子をすべてアクティブにする
                foreach (Transform child in item.transform)
                {
                    child.gameObject.SetActive(true);
                }

                item.OnDragDropStart();
            }
			else
			{
				mDragging = true;
				
				foreach(Transform child in transform){
					child.gameObject.SetActive(true);
				}
				
				OnDragDropStart();
			}
		}
	}

    /// <summary>
    /// ドラッグ開始.
    /// </summary>
	protected override void OnDragDropStart()
	{
		base.OnDragDropStart();
        // If m_FirstEffectNo is already current, EffectChange leaves everything as it is.
        EffectChange(m_FirstEffectNo);
	}

	/// <summary>
	/// ドラッグ中.
	/// </summary>
	/// <param name="delta">Delta.</param>
	protected override void OnDragDropMove(Vector2 delta)
	{
		base.OnDragDropMove(delta);
		
		if(m_FuncDragDropMove != null){
			m_FuncDragDropMove(this);
		}
	}

	/// <summary>
	///  ドラッグしてから離したもの.
	/// </summary>
	/// <param name="surface">Surface.</param>
	protected override void OnDragDropRelease (GameObject surface)
	{
		base.OnDragDropRelease (surface);
		
		if(m_FuncDragDropRelease != null){
			m_FuncDragDropRelease(this);
		}
	}
	
	/// <summary>
	/// エフェクトの色を変更します.
	/// </summary>
	/// <param name="col"></param>
	public void EffectColor(Color col)
    {
		// This colours every active particle system under the object, not only the registered
		// groups, and also overwrites m_PartSysList.
		m_PartSysList = GetComponentsInChildren<ParticleSystem>();
	
		foreach (ParticleSystem pSys in m_PartSysList)
		{
			pSys.startColor = col;
		}
	}

    /// <summary>
    /// エフェクトをアニメで変更（コストゲージの移動用）
    /// </summary>
    /// <param name="no"></param>
    public void EffectChange(int no)
    {
        // For example, with group 2 current, EffectChange(5) stops 2, plays 5 and records 5. An
        // unregistered number plays nothing but is still recorded.
        if (m_EffectNo == no){
            return;
        }

        //現在のエフェクトを止める
        if(m_EffectList.ContainsKey(m_EffectNo))
        {
            foreach (ParticleSystem partSys in m_EffectList[m_EffectNo])
            {
                partSys.Stop();
            }
        }

        //次のエフェクトをスタート
        if (m_EffectList.ContainsKey(no))
        {
            foreach (ParticleSystem partSys in m_EffectList[no])
            {
                partSys.Play();
            }
        }

        m_EffectNo = no;
    }
    /// <summary>
    /// Unlike EffectChange, this does not stop the current group, so two groups can run together;
    /// only the newly recorded number gets stopped by a later EffectChange.
    /// </summary>
    public void AddEffect(int no)
    {
        if (m_EffectNo == no){
            return;
        }

        //次のエフェクトをスタート
        if (m_EffectList.ContainsKey(no))
        {
            foreach (ParticleSystem partSys in m_EffectList[no])
            {
                partSys.Play();
            }
        }

        m_EffectNo = no;
    }

    /// <summary>
    /// エフェクトを止める.
    /// </summary>
    /// <param name="deleteEnable">再生終了後に消去もする</param>
    public void EffectStop(bool deleteEnable)
    {
        // The refreshed list is the one that yieldEffectDelete polls.
        m_PartSysList = GetComponentsInChildren<ParticleSystem>();

        foreach (ParticleSystem pSys in m_PartSysList)
        {
            pSys.Stop();
        }

        //消す
        if (deleteEnable)
        {
            StartCoroutine(yieldEffectDelete());
        }

        // Resetting to -1 lets the next EffectChange run for any number.
        m_EffectNo = -1;
    }

    /// <summary>
    /// This checks once per frame and destroys the game object once no particle system in
    /// m_PartSysList is alive. If the list is empty, it returns at once and the object is kept.
    /// </summary>
    public IEnumerator yieldEffectDelete()
    {
        Boolean loopEnable = true;

        if (m_PartSysList.Length <= 0)
        {
            yield break;
        }
        

        while (loopEnable)
        {
            yield return 0;

            Boolean deleteEnable = true;

            //すべてのPSが終わったら消す
            foreach (ParticleSystem pSys in m_PartSysList)
            {
                if (pSys.IsAlive())
                {
                    deleteEnable = false;
                    break;
                }
            }
            if (deleteEnable)
            {
                Destroy(gameObject);
                break;
            }
        }
    }
}
