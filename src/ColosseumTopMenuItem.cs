/*
 * Shows one Colosseum menu banner in a rotating carousel and passes drags on it to the parent
 * ColosseumTopMenuList. The list calls SetType when it registers the item and SetData when banner
 * data arrives. Each frame it also calls SetParams and SetDepth. SetData picks either the
 * banner-only layout or the banner-with-message layout, and starts a coroutine that loads the
 * banner texture once the target object is active. Awake copies atlas sprite regions into the mask
 * textures. SetParams then tints those textures with a black colour whose alpha the list derives
 * from the item's place on the circle.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Cosmicball;
using ElveVia;

public class ColosseumTopMenuItem : UIDragDropItem
{
    /// <summary>
    /// The numeric values of this enum (EventMatch = 0 up to FriendMatch = 4) come from LinkPrefab
    /// numbers and serve as the int keys of the banner dictionary and of the default selection.
    /// </summary>
    public enum EType
    {
        EventMatch,
        RatingMatch,
        MoneyMatch,
        FreeMatch,
        FriendMatch,
    }
    
    [DisplayName("バナーだけのパターン"),BeginGroup("パターン切り替え")]
    [SerializeField] GameObject m_ObjPatternBannerOnly = null;
        
    [DisplayName("バナーと情報のパターン"),EndGroup]
    [SerializeField] GameObject m_ObjPatternBannerInfo = null;

    [DisplayName("タイトル部分"),BeginGroup("バナーだけの情報")]
    [SerializeField] CMNUILabel m_BannerOnlyLabelTitle = null;

    [DisplayName("バナーテクスチャ"),EndGroup]
    [SerializeField] DWLoadTexture m_BannerOnlyTexture = null;

    [DisplayName("タイトル部分"),BeginGroup("バナーと開催の情報")]
    [SerializeField] CMNUILabel m_BannerInfoLabelTitle = null;

    [DisplayName("バナーテクスチャ")]
    [SerializeField] DWLoadTexture m_BannerInfoTexture = null;

    [DisplayName("メッセージ部分")]
    [SerializeField] CMNUILabel m_BannerInfoLabelMessage = null;

    [DisplayName("開催中部分")]
    [SerializeField] CMNUILabel m_BannerInfoLabelNowOpen = null;

    [DisplayName("開催中部分のオブジェクト"),EndGroup]
    [SerializeField] GameObject m_BannerInfoObjNowOpen = null;
   
    [DisplayName("ボディ部分のマスク(表示データ抜き出し用)"), BeginGroup("マスク用のオブジェクト")]
    [SerializeField] UISprite m_SprMaskBody = null;

    [DisplayName("開催中部分のマスク(表示データ抜き出し用)")]
    [SerializeField] UISprite m_SprMaskNow = null;

    [DisplayName("空白を隠すためのシール(表示データ抜き出し用)")]
    [SerializeField] UISprite m_SprMaskSeal = null;

    [DisplayName("ボディ部分のマスク表示実体部分")]
    [SerializeField] UITexture m_TextureMaskBody = null;

    [DisplayName("開催中部分のマスク表示実体部分")]
    [SerializeField] UITexture m_TextureMaskNow = null;

    [DisplayName("空白の部分を埋めるためのシール部分")]
    [SerializeField] UITexture m_TextureMaskSeal = null;

    [DisplayName("マスク用のUIPanel")]
    [SerializeField] UIPanel m_PanelMask = null;

    [DisplayName("マスク用のShader"), EndGroup]
    [SerializeField] Shader m_MaskShader = null;

[DisplayName("ComingSoon"), EndGroup]
[SerializeField] UIPanel m_PanelComingSoon;

    /// <summary>
    /// The panel's depth read in Awake becomes the base that every SetDepth offset is added to.
    /// </summary>
    private UIPanel m_Panel = null;
    private int m_DepthBase = 0;
    private BoxCollider m_Collider = null;

    private EType m_Type;
    private ColosseumTopMenuList m_MenuParent = null;

    private ColosseumBannerData m_Data = null;
    /// <summary>
    /// While this is true, yieldChangeTexture returns at once; SetData clears it just before
    /// starting the coroutine.
    /// </summary>
    private bool m_IsSetBannerTexture = false;
    
    //最後に設定したいカラー
    private float m_OldAlpha = -1f;

    // Use this for initialization
    protected void Awake()
    {
        // If there is no UIPanel, m_DepthBase stays 0 and SetDepth only moves the mask and
        // coming-soon panels.
        m_Panel = gameObject.GetComponent<UIPanel>();
        if (m_Panel != null)
        {
            m_DepthBase = m_Panel.depth;
        }
        m_Collider = gameObject.GetComponent<BoxCollider>();
        // This starts as true so that no texture load can run before SetData has supplied data.
        m_IsSetBannerTexture = true;
        // A negative value differs from any alpha the list computes (0 to 0.5), so the first
        // SetParams always writes the material colour.
        m_OldAlpha = -1f;
        
        SetSpriteToTexture(m_SprMaskBody, m_TextureMaskBody);
        SetSpriteToTexture(m_SprMaskNow, m_TextureMaskNow);
        SetSpriteToTexture(m_SprMaskSeal, m_TextureMaskSeal);
    }

    // Update is called once per frame
    protected override void Update()
    {
        base.Update();

        // The message is refreshed only while the info label is actually visible and data exists.
        if (m_BannerInfoLabelMessage == null
            || !m_BannerInfoLabelMessage.gameObject.activeInHierarchy
            || m_Data == null)
        {
            return;
        }

        // The message is re-read every frame, so the label follows whatever GetMessage returns at
        // that moment. A null result keeps the previous text.
        string sText = m_Data.GetMessage();
        if (sText != null)
        {
            m_BannerInfoLabelMessage.SafeText(sText);
        }
    }

    protected IEnumerator yieldChangeTexture()
    {
        if (m_IsSetBannerTexture || m_Data == null)
        {
            yield break;
        }

        // The target texture depends on the same IsBannerOnly test that SetData used to activate
        // one of the two layouts.
        DWLoadTexture tex = GetLoadTexture();
        if (tex != null)
        {
            // This waits frame by frame until the chosen layout's texture object is active in the
            // hierarchy, and only then starts the load.
            while (!tex.gameObject.activeInHierarchy)
            {
                yield return null;
            }

            // isResBanner selects the web banner path loaded through WWWChangeTexture; otherwise
            // the local Colosseum banner path is used.
            if (m_Data.isResBanner)
            {
                tex.WWWChangeTexture(AppUtil.GetPathWebBannerTexture(m_Data.banner));
            }
            else
            {
                tex.ChangeTexture(AppUtil.GetPathColosseumBannerTexture(m_Data.banner));
            }
        }
        // The flag is set even when no texture component exists, so a later run does nothing until
        // SetData is called again.
        m_IsSetBannerTexture = true;
    }
    
    protected override void OnDragStart()
    {
        base.OnDragStart();

        // Any Animation on the item is stopped so it does not keep moving the item while the drag
        // turns the carousel.
        if (animation != null)
        {
            animation.Stop();
        }
        if (m_MenuParent != null)
        {
            m_MenuParent.SetDraggingFlag(true);
        }
    }

    protected override void OnDrag(Vector2 delta)
    {
        base.OnDrag(delta);
        if (m_MenuParent != null)
        {
            // Only the horizontal delta is forwarded; the list turns it into rotation.
            m_MenuParent.OnDragX(delta.x);
        }
    }
    protected override void OnDragEnd()
    {
        base.OnDragEnd();
        if (m_MenuParent != null)
        {
            m_MenuParent.SetDraggingFlag(false);
        }
    }

    /**
     * バナーデータの設定
     */
    public void SetData(ColosseumBannerData data)
    {
        m_Data = data;
        if( data == null)
        {
            return;
        }

        // The now-open marker follows isOpen directly, whichever layout is shown.
        m_BannerInfoObjNowOpen.SafeActive(data.isOpen);

        string sText = data.GetMessage();
        if (sText != null)
        {
            m_BannerInfoLabelMessage.SafeText(sText);
        }


        // The layout with only a banner is used when the message is null or empty; otherwise the
        // banner-with-info layout is used.
        bool bFlag = IsBannerOnly(m_Data);
        m_ObjPatternBannerOnly.SafeActive(bFlag);
        m_ObjPatternBannerInfo.SafeActive(!bFlag);

        if (m_TextureMaskBody != null)
        {
            m_TextureMaskBody.gameObject.SetActive(true);
        }
        if (m_TextureMaskNow != null)
        {
            // The now-open mask and the seal appear only when the event is open and the info
            // layout is in use. For example, an open banner with no message hides both.
            m_TextureMaskNow.gameObject.SetActive(data.isOpen && !bFlag);
        }
        if (m_TextureMaskSeal != null)
        {
            m_TextureMaskSeal.gameObject.SetActive(data.isOpen && !bFlag);
        }
        
        // A coming-soon banner has its collider turned off so it cannot be dragged or tapped.
        // SetDepth repeats this each frame.
        if (m_Data.isComingSoon && m_Collider != null)
        {
            m_Collider.enabled = false;
        }
        if (m_PanelComingSoon != null)
        {
            m_PanelComingSoon.gameObject.SafeActive(m_Data.isComingSoon);
        }

        // The flag is cleared right before the coroutine starts so that the new banner's texture
        // gets loaded.
        m_IsSetBannerTexture = false;
        StartCoroutine(yieldChangeTexture());
    }

    /**
     * 各種パラメーターの設定
     */
    public void SetParams(Vector3 pos, float scale, float alpha)
    {
        transform.localPosition = pos;
        transform.localScale = Vector3.one * scale;
     
     // A coming-soon item is always dimmed at 0.5, whatever alpha the list computed.
     if(m_Data != null && m_Data.isComingSoon)
     {
      alpha = 0.5f;
     }

        // Alpha is compared with the last value so the material is touched only when the alpha
        // changes, not on every frame.
        if (m_OldAlpha != alpha)
        {
            SetTextureAlpha(m_TextureMaskBody, alpha);
            SetTextureAlpha(m_TextureMaskNow, alpha);
            SetTextureAlpha(m_TextureMaskSeal, alpha);
        }
        m_OldAlpha = alpha;
    }

    /**
     * スプライトをテクスチャに設定
     */
    private void SetSpriteToTexture(UISprite spr, UITexture tex)
    {
        if (spr == null || tex == null)
        {
            return;
        }

        UISpriteData sprData = spr.GetAtlasSprite();
        // Only the UV rect and border come from spr; the texture itself is taken from
        // m_SprMaskBody.
        tex.mainTexture = m_SprMaskBody.mainTexture;

        float fWidth = spr.mainTexture.width;
        float fHeight = spr.mainTexture.height;
        // Atlas coordinates count y from the top, but UVs count from the bottom, so y is flipped.
        // For a 512x512 atlas and a sprite at x=0, y=0, 128x64, the rect is (0, 0.875, 0.25,
        // 0.125).
        Rect uvR = new Rect(sprData.x / fWidth, 1f - (sprData.y + sprData.height) / fHeight, sprData.width / fWidth, sprData.height / fHeight);
        // The border order is left, bottom, right, top, which lets the texture keep the sprite's
        // nine-slice edges.
        Vector4 borderV = new Vector4(sprData.borderLeft, sprData.borderBottom, sprData.borderRight, sprData.borderTop);
        
        tex.uvRect = uvR;
        tex.border = borderV;
    }

    /**
     * Depthの設定
     */
    public void SetDepth(int depth, int shadowDepth, bool colliderFlag)
    {
        if (m_Panel != null)
        {
            // The list passes depth = 4·n and shadowDepth = 4·n + 2, so each item gets a band of
            // four depths above its base, with the mask panel two steps above the item panel.
            m_Panel.depth = m_DepthBase + depth;
        }
        if (m_PanelMask != null)
        {
            m_PanelMask.depth = m_DepthBase + shadowDepth;
        }
        if (m_PanelComingSoon != null)
        {
            // The front item (colliderFlag true) places the coming-soon panel one step above its
            // mask. The other items place it one step above the item panel, which keeps it below
            // their mask.
            if (colliderFlag)
            {
                m_PanelComingSoon.depth = m_DepthBase + shadowDepth + 1;
            }
            else
            {
                m_PanelComingSoon.depth = m_DepthBase + depth + 1;
            }
        }
        if (m_Collider != null)
        {
            if (m_Data != null && m_Data.isComingSoon)
            {
                m_Collider.enabled = false;
            }
            else
            {
                // Only the front item of the carousel gets an enabled collider. Coming-soon items
                // stay disabled in every case.
                m_Collider.enabled = colliderFlag;
            }
        }
    }

    /**
     * α値の設定
     */
    private void SetTextureAlpha(UITexture tex, float alpha)
    {
        if (tex == null)
        {
            return;
        }

        Material mat = tex.material;
        if (mat == null)
        {
            // When the texture has no material yet, one is created from the shader found by the
            // name of m_MaskShader and then reused.
            mat = new Material(Shader.Find(m_MaskShader.name));
            tex.material = mat;
        }

        // The widget is disabled while the colour is written and enabled again after. The colour
        // is black, so only alpha varies.
        tex.enabled = false;
        mat.color = new Color(0f, 0f, 0f, alpha);
        tex.enabled = true;
    }

    /**
     * タイプの設定
     */
    public void SetType(EType type, ColosseumTopMenuList menuParent)
    {
        m_Type = type;
        m_MenuParent = menuParent;
        
        // An enum value with no case leaves both titles as an empty string.
        string sWork = string.Empty;
        switch (type)
        {
            case EType.EventMatch: sWork = TextData.GetText("Colosseum", 40004); break;
            case EType.RatingMatch: sWork = TextData.GetText("Colosseum", 40003); break;
            case EType.MoneyMatch: sWork = TextData.GetText("Colosseum", 40002); break;
            case EType.FreeMatch: sWork = TextData.GetText("Colosseum", 40001); break;
            case EType.FriendMatch: sWork = TextData.GetText("Colosseum", 40005); break;
        }

        m_BannerOnlyLabelTitle.SafeText(sWork);
        m_BannerInfoLabelTitle.SafeText(sWork);
    }

    
    /**
    * バナーのみかどうか
    */
    private bool IsBannerOnly(ColosseumBannerData data)
    {
        if (data == null)
        {
            // Missing data counts as banner-only, which matches the layout SetData would choose.
            return true;
        }
        return string.IsNullOrEmpty(data.GetMessage());
    }

    /**
     * バナーのロードテクスチャを取得
     */
    private DWLoadTexture GetLoadTexture()
    {
        bool bFlag = IsBannerOnly(m_Data);
        if (bFlag)
        {
            return m_BannerOnlyTexture;
        }
        return m_BannerInfoTexture;
    }

    /**
     * MenuType取得
     */
    public int GetItemType()
    {
        // The cast gives the int used to match dictionary keys and the defaultSelect value in the
        // list.
        return (int)m_Type;
    }
}
