/*
 * Base for components that spawn prefabs as children of a parent object. PlayPrefabName loads a
 * prefab from resources by prefabPath plus a name, while PlayPrefab copies a given GameObject.
 * Both re-parent the result under parentObj and give it parentObj's layer, so parentObj must be
 * set through ParentObject or the property before either call.
 */
using UnityEngine;
using ElveVia;

public abstract  class TimeLineEvent : CMNBehaviour
{
    private const string TM_CREATE_PREFAB_NAME = "TimeLinePrefab";

    private GameObject m_ParentObj = null;

    public abstract string prefabPath { set; get; }

    public GameObject parentObj
	{
	    set;
        get;
	}

    public void Awake()
    {
        m_ParentObj = gameObject;
    }

    public void ParentObject(GameObject parent)
	{
	    parentObj = parent;
	}
	
	//-------------------------------------------------
	// Prefabの実体を与えて再生
	//-------------------------------------------------
	public void PlayPrefabName(string name)
	{
	    // The resource path is plain concatenation, so prefabPath must already end with any
	    // separator the full path needs.
	    GameObject obj = UnityEngine.Object.Instantiate(CMNResources.Load(prefabPath + name)) as GameObject;

        obj.transform.parent = parentObj.transform;
          
	    //-------------------------------------------------
        // 生成オブジェクトをレイヤー合わせをする。
        //-------------------------------------------------
	    obj.SetLayer( parentObj.layer );
	}
	
	//-------------------------------------------------
	// GameobjectからPrefabを生成
	//-------------------------------------------------
	public void PlayPrefab(GameObject refObj)
	{
	    // The copy is first created under this object's transform, then moved under parentObj
	    // below.
	    GameObject obj = CMNUtil.InstantiatePrefub(refObj, TM_CREATE_PREFAB_NAME, transform);

        obj.transform.parent = parentObj.transform;

	    //-------------------------------------------------
        // 生成オブジェクトをレイヤー合わせをする。
        //-------------------------------------------------
	    obj.SetLayer( parentObj.layer );
	}
}
