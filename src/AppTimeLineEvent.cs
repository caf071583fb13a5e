/*
 * Timeline event that loads its prefabs from a path shared by all instances and parents named
 * battle effects under its parent object.
 */
using UnityEngine;
using ElveVia;
using Battle;
using Cosmicball;

/// <summary>
/// 演出(タイムラインイベント)を司るクラス。
/// TimeLineEvent継承クラス。
/// </summary>
public class AppTimeLineEvent : TimeLineEvent
{

	/// <summary>
	/// Static, so setting prefabPath on one instance changes it for all.
	/// </summary>
	private static string g_PrefabPath = "Prefabs/Common/";
	public override string prefabPath
	{
		get { return g_PrefabPath; }
		set { g_PrefabPath = value; }
	}

	//---------------------
	public void PlayBattleEffectName(string name)
	{
		// The loaded object takes parentObj as parent and its layer.
		UnityEngine.GameObject obj = CMNResources.Load("Prefabs/Battle/Effect/" + name, null) as UnityEngine.GameObject;
		obj.transform.parent = parentObj.transform;
		obj.SetLayer(parentObj.layer);
	}

	//--------------------
	// データつきオブジェクト登録用
	public UnityEngine.GameObject[] m_DataObjs;

	// データ格納用の名前
	public string[] m_DataNemes;

}
