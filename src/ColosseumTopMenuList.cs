/*
 * Arranges the registered menu items on an ellipse and turns it through drags, momentum, snapping
 * and the arrow buttons. Items are registered through ReceiveLinkPrefabMenuItem, and their order
 * there fixes their order on the circle. SetData then decides which items are active and sets the
 * starting angle. Every frame, Update places each active item from the shared m_Angle, sorts the
 * items back to front to assign depths, and calls UpdateSmooth. UpdateSmooth lets drag momentum
 * decay and then snaps to the nearest slot over 0.125 seconds. Drag and button input change only
 * m_Angle, m_SmoothPow, m_StartAngle, m_PurposeAngle and m_AnimationTime; the motion happens in
 * UpdateSmooth.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Cosmicball;
using ElveVia;

public class ColosseumTopMenuList : CMNBehaviour
{
    /// <summary>
    /// These are the ellipse's horizontal radius; it widens when more items are active, as
    /// GetCircleW chooses.
    /// </summary>
    private const float CIRCLE_W = 300f;
    private const float CIRCLE_W_AT5 = 310f;
    private const float CIRCLE_W_AT6 = 365f;
    private const float CIRCLE_H = 120f;
    private const float CIRCLE_OFFSET_Y = 0f;
    /// <summary>
    /// This is the scale of the rearmost item; the front item always comes out at 1.0 (see Update).
    /// </summary>
    private const float SCALE_PARAM = 0.5f;
    private const float SCALE_PARAM_AT5 = 0.35f;
    public const float ALPHA_PARAM = 0.5f;

    [DisplayName("矢印のパネル")]
    [SerializeField] private UIPanel m_PanelArrow = null;
    
    /// <summary>
    /// This is the carousel rotation in radians. Drag and momentum keep it within [0, 2π), but
    /// GetAngleByType can set it to exactly 2π.
    /// </summary>
    private float m_Angle = Mathf.PI * 4f/3f;
    private float m_SmoothPow = 0f;
    private bool m_IsDragging = false;

    private float m_PurposeAngle = 0f;
    private float m_StartAngle = 0f;
    /// <summary>
    /// A value of 0 or more means a snap animation is running, measured in seconds. A value of -1
    /// means idle, and once momentum has died out an idle state starts a snap.
    /// </summary>
    private float m_AnimationTime = 0f;

    private List<ColosseumTopMenuItem> m_MenuItemList = null;
    private List<ColosseumTopMenuItem> m_MenuZsortList = null;

    /**
     * メニューアイテムをリストに登録
     */
    public void ReceiveLinkPrefabMenuItem(LinkPrefab.SendParam param)
    {
        if (m_MenuItemList == null)
        {
            m_MenuItemList = new List<ColosseumTopMenuItem>();
        }
        ColosseumTopMenuItem menu = param.gmo.GetComponentInChildren<ColosseumTopMenuItem>();
        if (menu != null)
        {
            m_MenuItemList.Add(menu);
            // The LinkPrefab number becomes the item's type, and the order in which items arrive
            // becomes their slot index on the circle.
            menu.SetType((ColosseumTopMenuItem.EType)param.number, this);
        }
    }
    /**
     * 裏で作ったオブジェクトが表示される事があるので遅延して表消させる
     */
    public void HideBackObjects()
    {
        StartCoroutine(yieldHide());
    }

    private IEnumerator yieldHide()
    {
        // The wait is one short fixed delay of 0.05 seconds, after which every registered item is
        // deactivated. SetData later reactivates the items it has banners for.
        yield return new WaitForSeconds(0.05f);

        if (m_MenuItemList == null)
        {
            yield break;
        }
        foreach (ColosseumTopMenuItem item in m_MenuItemList)
        {
            if (item == null)
            {
                continue;
            }
            item.gameObject.SetActive(false);
        }
    }

    /**
     * バナーデータを設定
     */
    public void SetData(Dictionary<int, ColosseumBannerData> dictBanner, int defaultSelect)
    {
        if (dictBanner == null || m_MenuItemList == null)
        {
            return;
        }

        foreach (ColosseumTopMenuItem item in m_MenuItemList)
        {
            if (item == null)
            {
                continue;
            }
            int menuType = item.GetItemType();
            if (!dictBanner.ContainsKey(menuType))
            {
                // Items with no banner entry are deactivated, which drops them from the active
                // count and closes up the circle.
                item.gameObject.SetActive(false);
                continue;
            }
            item.gameObject.SetActive(true);

            ColosseumBannerData data = dictBanner[menuType];
            // An item whose entry is null stays active and keeps a slot, but no banner is assigned
            // to it.
            if (data == null)
            {
                continue;
            }
            item.SetData(data);
        }

        // This has to run after the loop, because GetAngleByType counts only items that are active
        // at that point.
        float fAngle = GetAngleByType(defaultSelect);
        m_PurposeAngle = fAngle;
        m_StartAngle = fAngle;
        m_Angle = fAngle;
    }

    // Update is called once per frame
    protected void Update()
    {
        if (m_MenuItemList == null)
        {
            return;
        }

        int cnt = GetEnableCount(m_MenuItemList);

        if (m_MenuZsortList == null)
        {
            m_MenuZsortList = new List<ColosseumTopMenuItem>(cnt);
        }
        m_MenuZsortList.Clear();

        int idx = 0;
        foreach (ColosseumTopMenuItem item in m_MenuItemList)
        {
            if (item == null || !item.gameObject.activeInHierarchy)
            {
                continue;
            }
            //角度をラジアンで計算
            float rad = idx * (2f / cnt) * Mathf.PI;
            rad += m_Angle;

            //基本位置の計算
            Vector3 pos = new Vector3(
                Mathf.Sin(rad) * GetCircleW(cnt), 
                -Mathf.Cos(rad) * CIRCLE_H, 
                -Mathf.Cos(rad) + 2f);
            // Scale runs from GetScaleParam at the back up to 1.0 at the front. With cnt = 4 and
            // rad = 0: 0.5 + (240/120)·0.25 = 1.0.
            float scale = GetScaleParam(cnt) + (CIRCLE_H - pos.y) / CIRCLE_H * (0.5f * (1f - GetScaleParam(cnt)));
            float alpha = (CIRCLE_H + Mathf.Cos(rad) * CIRCLE_H) / CIRCLE_H * 0.5f;
            // Mask alpha is 0 at the front and rises to a cap of 0.5 toward the back. At rad = π,
            // the raw value 0 becomes (1 − 0)·3 = 3, which is clamped to 0.5. At rad = 0 the raw
            // value is 1, which gives 0.
            alpha = Mathf.Clamp((1f - alpha) * 3f, 0f, 0.5f);

            //パラメータの反映
            item.SetParams(pos, scale, alpha);
            m_MenuZsortList.Add(item);

            idx++;
        }

        //位置定義を見てソート
        m_MenuZsortList.Sort(SortItemByZ);

        //デプスの設定
        for (int cntDepth = 0; cntDepth < cnt; cntDepth++)
        {
            // After sorting, the rearmost item gets the lowest depth and the last one, the front
            // item, gets the highest. Only the front item receives colliderFlag.
            m_MenuZsortList[cntDepth].SetDepth(cntDepth * 4, cntDepth * 4 + 2, (cntDepth == cnt - 1));
        }

        UpdateSmooth();
    }

    /**
     * スムーズに座標を変更する為の更新
     */
    private void UpdateSmooth()
    {
        // Momentum loses 20% each frame and moves the angle only while no drag is in progress.
        m_SmoothPow *= 0.8f;

        if (!m_IsDragging && m_SmoothPow != 0)
        {
            m_Angle += m_SmoothPow;
            m_Angle = Mathf.Repeat(m_Angle, Mathf.PI * 2f);
        }

        // Once momentum falls below 0.005 rad per frame it is zeroed. If no animation is running,
        // a snap from the current angle to the nearest slot begins.
        if (Mathf.Abs(m_SmoothPow) <= 0.005f)
        {
            if (m_AnimationTime < 0f)
            {
                m_PurposeAngle = GetNearAngle();
                m_StartAngle = m_Angle;
                m_AnimationTime = 0f;
            }
            m_SmoothPow = 0f;
        }

        if (!m_IsDragging && 0f <= m_AnimationTime)
        {
            // The lerp reaches its target when m_AnimationTime reaches 0.125 s (0.125 × 8 = 1).
            // The step after that shows the arrows and marks the animation idle.
            m_Angle = Mathf.Lerp(m_StartAngle, m_PurposeAngle, Mathf.Clamp(m_AnimationTime * 8f, 0f, 1f));
            if (m_AnimationTime > 0.125f)
            {
                if (m_PanelArrow != null)
                {
                    m_PanelArrow.gameObject.SetActive(true);
                }
                m_AnimationTime = -1f;
            }
            if (0 <= m_AnimationTime)
            {
                m_AnimationTime += Time.deltaTime;
            }
        }
    }

    /**
     * 最も近いアングルの取得
     */
    private float GetNearAngle()
    {
        int cnt = GetEnableCount(m_MenuItemList);
        float fOneAng = Mathf.PI * 2f / cnt;
        for (int idx = 0; idx < cnt; idx++)
        {
            // This finds the first slot whose half-way boundary lies above the angle. With 4 items
            // (π/2 apart), an angle of 1.0 is past π/4 but below 3π/4, so the result is π/2.
            if (m_Angle < (float)idx * fOneAng + fOneAng * 0.5f)
            {
                return (float)idx * fOneAng;
            }
        }
        // Angles past the last half-way point snap to 2π, which is the same position as slot 0.
        return Mathf.PI * 2f;
    }

    /**
     * タイプに参照したアングル取得
     */
    private float GetAngleByType(int type)
    {
        int cnt = GetEnableCount(m_MenuItemList);
        float fOneAng = Mathf.PI * 2f / cnt;
        int idx = 0;
        foreach(ColosseumTopMenuItem item in m_MenuItemList)
        {
            if (item == null || !item.gameObject.activeInHierarchy)
            {
                continue;
            }
            if (item.GetItemType() == type)
            {
                // Subtracting from 2π turns the ring until this item's rad comes to 2π, the front.
                // With 4 items and idx = 1: 2π − π/2 = 3π/2, and π/2 + 3π/2 = 2π.
                return Mathf.PI * 2f - ((float)idx * fOneAng);
            }
            idx++;
        }

        // If no active item has the given type, the ring rests at angle 0, which puts the first
        // active item at the front.
        return 0f;
    }

    /**
     * ドラッグした量を加算する
     */
    public void OnDragX(float x)
    {
        UIRoot root = SceneBase.Instance.m_UIRoot;
        if (root != null)
        {
            // The drag is converted to UIRoot-adjusted pixels so the turn speed does not depend on
            // screen resolution.
            x *= root.pixelSizeAdjustment;
        }

        // Each pixel turns the ring by 0.005 rad, so 100 px gives 0.5 rad. The same amount,
        // clamped to ±0.5, becomes the momentum.
        m_Angle += x * 0.005f;
        m_SmoothPow = Mathf.Clamp(x * 0.005f, -0.5f, 0.5f);
        m_Angle = Mathf.Repeat(m_Angle, Mathf.PI * 2f);
        // Dragging cancels any snap. The snap starts again only after the momentum has died out.
        m_AnimationTime = -1f;
    }

    /**
     * 左ボタン押下
     */
    public void OnClickLeftButton()
    {
        float fNear = GetNearAngle();
        // The button does nothing unless the ring is within 0.1 rad of a slot, so a press while
        // the ring is moving is ignored.
        if (Mathf.Abs(m_Angle - fNear) > 0.1f)
        {
            return;
        }

        int cnt = GetEnableCount(m_MenuItemList);
        float fOneAng = Mathf.PI * 2f / cnt;

        // The target is one slot back and the start is the current slot, kept unwrapped so the
        // lerp takes the short way. For example, with 4 items and fNear = 0, the target is 3π/2
        // and the start is 2π.
        m_PurposeAngle = fNear - fOneAng + Mathf.PI * 2f;
        m_PurposeAngle = Mathf.Repeat(m_PurposeAngle, Mathf.PI * 2f);
        m_StartAngle = m_PurposeAngle + fOneAng;
        m_AnimationTime = 0f;
    }

    /**
    * 右ボタン押下
    */
    public void OnClickRightButton()
    {
        float fNear = GetNearAngle();
        if (Mathf.Abs(m_Angle - fNear) > 0.1f)
        {
            return;
        }

        int cnt = GetEnableCount(m_MenuItemList);
        float fOneAng = Mathf.PI * 2f / cnt;

        // This mirrors the left button. For example, with fNear = 3π/2 and 4 items, the target
        // wraps to 0 and the start becomes −π/2, so the lerp still moves by one slot.
        m_PurposeAngle = fNear + fOneAng;
        m_PurposeAngle = Mathf.Repeat(m_PurposeAngle, Mathf.PI * 2f);
        m_StartAngle = m_PurposeAngle - fOneAng;
        m_AnimationTime = 0f;
    }

    /**
     * ドラッグ中かどうか
     */
    public void SetDraggingFlag(bool flag)
    {
        m_IsDragging = flag;

        // The arrows are hidden only when a drag starts; UpdateSmooth shows them again when a snap
        // finishes.
        if (m_PanelArrow != null && flag)
        {
            m_PanelArrow.gameObject.SetActive(false);
        }
    }

    /**
    * Zソート用
    */
    private static int SortItemByZ(ColosseumTopMenuItem p1, ColosseumTopMenuItem p2)
    {
        // Larger y is further back, so these items sort first and receive lower depths.
        if (p1.transform.localPosition.y > p2.transform.localPosition.y)
        {
            return -1;
        }
        else if (p1.transform.localPosition.y < p2.transform.localPosition.y)
        {
            return 1;
        }
        return 0;
    }
    
    /**
     * 有効な要素数のカウント
     */
    private int GetEnableCount(List<ColosseumTopMenuItem> list)
    {
        int iCnt = 0;
        // An item counts only while it is active in the hierarchy. An inactive parent therefore
        // removes every item from the count.
        foreach (ColosseumTopMenuItem item in list)
        {
            if (item != null && item.gameObject.activeInHierarchy)
            {
                iCnt++;
            }
        }
        return iCnt;
    }

    /**
     * VisibleのW値取得
     */
    private float GetCircleW(int cnt)
    {
        // Four or fewer items use 300, exactly five use 310, and six or more use 365.
        if (cnt <= 4)
        {
            return CIRCLE_W;
        }
        else if (cnt == 5)
        {
            return CIRCLE_W_AT5;
        }
        
        return CIRCLE_W_AT6;
    }

    /**
     * スケール比率取得
     */
    private float GetScaleParam(int cnt)
    {
        if (cnt <= 4)
        {
            return SCALE_PARAM;
        }
        return SCALE_PARAM_AT5;
    }
}
