/*
 * Builds one name-to-clip lookup table per bone type from nine inspector-assigned clip arrays, and
 * returns a clip by bone type and clip name. Awake fills the tables through SetData, and
 * GetMotionList runs SetData itself if it is called before the tables exist. Each array goes to a
 * fixed slot from 1 to 9 of a ten-slot array, and slot 0 stays empty. Within a slot, clips are
 * keyed by their asset name, the first clip with a given name is kept, and null entries are
 * skipped with a warning.
 */
using System.Collections.Generic;
using ElveVia;
using UnityEngine;

public class AppMotionList : CMNBehaviour
{
    [DisplayName("人型ボーン構造")]
    [UnityEngine.SerializeField]
    private AnimationClip[] m_HumanMotionList = null;
    [DisplayName("獣人型ボーン構造")]
    [UnityEngine.SerializeField]
    private AnimationClip[] m_BeastManMotionList = null;
    
    [SerializeField]
    [DisplayName("重量型ボーン構造")]
    private AnimationClip[] m_HeavyWeghitMotionList = null;
    [DisplayName("浮遊型ボーン構造")]
    [UnityEngine.SerializeField]
    private AnimationClip[] m_FloatingMotionList = null;


    [SerializeField]
    [DisplayName("浮遊人間型ボーン構造")]
    private AnimationClip[] m_FloatingHumanMotionList = null;

    [SerializeField]
    [DisplayName("多脚型ボーン構造")]
    private AnimationClip[] m_MultiLegMotionList = null;
    [DisplayName("蛇人間型ボーン構造")]
    [UnityEngine.SerializeField]
    private AnimationClip[] m_SnakeManMotionList = null;
    [SerializeField]
    [DisplayName("馬人間型ボーン構造")]
    private AnimationClip[] m_HorseHumanMotionList = null;
    [SerializeField]
    [DisplayName("跳ねる型ボーン構造")]
    private AnimationClip[] m_BoundMotionList = null;
    /// <summary>
    /// Indexed by bone type: 1 human, 2 beast-man, 3 heavy, 4 floating, 5 multi-leg, 6 snake-man, 7
    /// horse-human, 8 bound, 9 floating-human. It stays null until SetData runs.
    /// </summary>
    private MotionList[] m_MotionList = null;
    
    public void Awake()
    {
        SetData();
    }

    /// <summary>
    /// Each call allocates new tables, so calling it again discards the earlier contents and
    /// re-reads the current arrays.
    /// </summary>
    public void SetData()
    {
        // Ten slots so that bone types 1 to 9 index directly; index 0 is never assigned.
        m_MotionList = new MotionList[10];

        // 人型
        m_MotionList[1] = new MotionList();

        foreach (var obj in m_HumanMotionList)
        {
            if (obj != null)
            {
                // The ContainsKey guard keeps the first clip when two share a name, because
                // Dictionary.Add throws ArgumentException on a duplicate key.
                if (!m_MotionList[1].m_List.ContainsKey(obj.name))
                {
                    m_MotionList[1].m_List.Add(obj.name, obj);
                }
            }
            else
            {
                // A null array element is only logged and skipped, so one empty inspector slot
                // does not stop the remaining clips from loading.
                CMNDebug.LogWarning("BattleCutInMotionListにモーションがセットされていません。");
            }
        }

        // 獣人型
        m_MotionList[2] = new MotionList();

        foreach (var obj in m_BeastManMotionList)
        {
            if(obj != null)
            {
                if (!m_MotionList[2].m_List.ContainsKey(obj.name))
                {
                    m_MotionList[2].m_List.Add(obj.name, obj);
                }
            }
            else
            {
                CMNDebug.LogWarning("BattleCutInMotionListにモーションがセットされていません。");
            }
        }

        // 重量型
        m_MotionList[3] = new MotionList();

        foreach (var obj in m_HeavyWeghitMotionList)
        {
            if(obj != null)
            {
                if (!m_MotionList[3].m_List.ContainsKey(obj.name))
                {
                    m_MotionList[3].m_List.Add(obj.name, obj);
                }
            }
            else
            {
                CMNDebug.LogWarning("BattleCutInMotionListにモーションがセットされていません。");
            }
        }

        // 浮遊型
        m_MotionList[4] = new MotionList();

        foreach (var obj in m_FloatingMotionList)
        {
            if (obj != null)
            {
                if (!m_MotionList[4].m_List.ContainsKey(obj.name))
                {
                    m_MotionList[4].m_List.Add(obj.name, obj);
                }
            }
            else
            {
                CMNDebug.LogWarning("BattleCutInMotionListにモーションがセットされていません。");
            }

        }

        // 多脚型
        m_MotionList[5] = new MotionList();

        foreach (var obj in m_MultiLegMotionList)
        {
            if (obj != null)
            {
                if (!m_MotionList[5].m_List.ContainsKey(obj.name))
                {
                    m_MotionList[5].m_List.Add(obj.name, obj);
                }
            }
            else
            {
                CMNDebug.LogWarning("BattleCutInMotionListにモーションがセットされていません。");
            }

        }

        // 蛇人間型
        m_MotionList[6] = new MotionList();

        foreach (var obj in m_SnakeManMotionList)
        {
            if (obj != null)
            {
                if (!m_MotionList[6].m_List.ContainsKey(obj.name))
                {
                    m_MotionList[6].m_List.Add(obj.name, obj);
                }
            }
            else
            {
                CMNDebug.LogWarning("BattleCutInMotionListにモーションがセットされていません。");
            }

        }

        // 馬人間型
        m_MotionList[7] = new MotionList();

        foreach (var obj in m_HorseHumanMotionList)
        {
            if (obj != null)
            {
                if (!m_MotionList[7].m_List.ContainsKey(obj.name))
                {
                    m_MotionList[7].m_List.Add(obj.name, obj);
                }
            }
            else
            {
                CMNDebug.LogWarning("BattleCutInMotionListにモーションがセットされていません。");
            }

        }

        // 跳ねる型
        m_MotionList[8] = new MotionList();

        foreach (var obj in m_BoundMotionList)
        {
            if (obj != null)
            {
                if (!m_MotionList[8].m_List.ContainsKey(obj.name))
                {
                    m_MotionList[8].m_List.Add(obj.name, obj);
                }
            }
            else
            {
                CMNDebug.LogWarning("BattleCutInMotionListにモーションがセットされていません。");
            }

        }

        // 浮遊人間型
        m_MotionList[9] = new MotionList();

        foreach (var obj in m_FloatingHumanMotionList)
        {
            if (obj != null)
            {
                if (!m_MotionList[9].m_List.ContainsKey(obj.name))
                {
                    m_MotionList[9].m_List.Add(obj.name, obj);
                }
            }
            else
            {
                CMNDebug.LogWarning("BattleCutInMotionListにモーションがセットされていません。");
            }
        }

    }

    /// <summary>
    /// 指定モーションを取得
    /// </summary>
    /// <param name="boneType"></param>
    /// <param name="motionName"></param>
    public AnimationClip GetMotionList(int boneType, string motionName)
    {
        // Covers calls that arrive before Awake has run.
        if (m_MotionList == null)
        {
            SetData();
        }

        // Zero and negative types return null because slot 0 is never filled; the types with
        // tables are 1 to 9.
        if (boneType <= 0)
        {
            CMNDebug.Log("切り替えモーションのボーンタイプ指定がおかしいです");
            return null;
        }

        // An unknown name also returns null, so callers get the same result for a bad type and a
        // missing clip. Lookup uses the default case-sensitive string comparer: a clip named
        // Attack01 is found only with "Attack01".
        if (!m_MotionList[boneType].m_List.ContainsKey(motionName))
        {
            CMNDebug.Log("切り替えモーションの指定モーションファイルがありません。:" + motionName);
            return null;
        }

        return m_MotionList[boneType].m_List[motionName];
    }


    /// <summary>
    /// Wraps one name-to-clip dictionary per bone type. The dictionary is created together with the
    /// object, so a new MotionList is empty but its m_List is never null.
    /// </summary>
    public class MotionList
    {
        public Dictionary<string, AnimationClip> m_List = new Dictionary<string, AnimationClip>();
    }

}
