/*
 * Keeps a row of page marks cloned from a prefab under this object and reuses them across calls to
 * Create. Create turns on the first count marks, hides the rest, lays out the active ones along x
 * by interval and anchor, and selects one page. OnPageChanged switches each mark's Selected and
 * UnSelected children. The class runs in edit mode, and Reposition can also be run from the
 * context menu.
 */
using UnityEngine;
using System.Collections.Generic;
using ElveVia;

[ExecuteInEditMode]
public class Pager : CMNBehaviour
{
    private class Mark
    {
        public GameObject gmo;
        public UISprite sprite;
        public GameObject objEnable;
        public GameObject objDisable;

        /// <summary>
        /// The Selected and UnSelected children are found by name. If one is missing, its field
        /// stays null.
        /// </summary>
        public Mark(GameObject obj, int number)
        {
            gmo = obj;
           
            sprite = obj.GetComponentInChildren<UISprite>();
           
            Transform transObjEnable = obj.transform.Find("Selected");
            if (transObjEnable != null)
            {
                objEnable = transObjEnable.gameObject;
            }
            Transform transObjDisable = obj.transform.Find("UnSelected");
            if (transObjDisable != null)
            {
                objDisable = transObjDisable.gameObject;
            }
        }

        // ページが活性状態
        public void Enable()
        {
            objEnable.SafeActive(true);
            objDisable.SafeActive(false);
        }

        // ページが非活性状態
        public void Disable()
        {
            objEnable.SafeActive(false);
            objDisable.SafeActive(true);
        }
    }

	public enum Anchor
	{
        Center,
        Left,
        Right,
	}
	
    [SerializeField, DisplayName("プレハブ")] GameObject prefab;
    [SerializeField, DisplayName("間隔")] float interval;
    [SerializeField, DisplayName("Anchor")] Anchor anchor;

    List<Mark> m_List = new List<Mark>();

    public void Create(int count, int index = 0)
    {
        for (int i = 0; i < count; i++)
        {
            if (i < m_List.Count)
            {
                m_List[i].gmo.SafeActive(true);
            }
            else
            {
                // If instantiation fails, no mark is added, so fewer than count marks exist and
                // later marks shift down by one index.
                GameObject obj = CMNUtil.InstantiatePrefub(prefab, "obj");
                if (obj != null)
                {
                    obj.transform.parent = transform;
                    obj.transform.localScale = Vector3.one;
                    obj.transform.localPosition = Vector3.zero;
                    m_List.Add(new Mark(obj, i + 1));
                }
            }
        }
        // Extra marks are hidden instead of destroyed so that a later Create can reuse them.
        for (int i = count, num = m_List.Count; i < num; i++)
        {
            m_List[i].gmo.SafeActive(false);
        }
        Reposition();
        // An out-of-range index leaves every mark unselected.
        OnPageChanged(index);
    }

    public void Clear()
    {
        for (int i = 0, num = m_List.Count; i < num; i++)
        {
            // DestroyImmediate is used so that clearing also works in edit mode.
            DestroyImmediate(m_List[i].gmo);
        }
        m_List.Clear();
    }

	public void OnPageChanged(int index)
	{
        for (int i = 0, num = m_List.Count; i < num; i++)
        {
            if (i == index)
            {
                m_List[i].Enable();
            }
            else
            {
                m_List[i].Disable();
            }
        }
	}

    [ContextMenu("Execute")]
    public void Reposition()
    {
        // Hidden marks stay at the end of the list; only the active ones count toward the spacing.
        int tmpMax = 0;
        while (tmpMax < m_List.Count && m_List[tmpMax].gmo.activeSelf) tmpMax++;
        for (int i = 0; i < tmpMax; i++)
        {
            Transform trans = m_List[i].gmo.transform;
            switch (anchor)
            {
                case Anchor.Center:
                    // Uses integer division. Five marks sit at -2 to 2 intervals, while four sit
                    // at -2 to 1, so an even count leans half an interval to the left.
                    trans.SetLocalPositionX((i - tmpMax / 2) * interval);
                    break;
                case Anchor.Left:
                    trans.SetLocalPositionX((i) * interval);
                    break;
                case Anchor.Right:
                    // The last mark sits at -interval, not 0. Three marks land at -3, -2 and -1
                    // intervals.
                    trans.SetLocalPositionX((i - tmpMax) * interval);
                    break;
            }
        }
    }
}
