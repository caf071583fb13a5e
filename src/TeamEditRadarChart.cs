/*
 * Draws a five-axis radar chart of a team's summed unit stats and animates changes between teams.
 * SetData keeps the old values as the previous chart and recomputes the current ones as log-scaled
 * percentages of runtime or built-in maxima. It starts an animation when the values differ or are
 * all zero. Update then grows the current chart from the old shape to the new one while the
 * previous chart, drawn above it, fades out. Each chart is two cloned UITextures with hand-written
 * geometry. Show and Hide slide the object with a lazily added LerpAnimation.
 */
using UnityEngine;
using ElveVia;
using Cosmicball;

/// <summary>
/// チーム編集のレーダーチャート.
/// </summary>
public class TeamEditRadarChart : ElveVia.CMNBehaviour
{
    /**
     *  定数.
     */

    // アニメーションが終わるまでの時間.
    private const float SCALE_ANIMATION_LENGTH = 0.8f;

    // 前回のチャートの透明アニメーションが開始する時間.
    private const float ALPHA_ANIMATION_START = 0.6f;

    /**
     *  表示物.
     */

    // チーム名.
    [DisplayName("チーム名")]
    [SerializeField]
    private CMNUILabel m_LabelTeamName;

    // トータルレベル.
    [DisplayName("トータルレベル")]
    [SerializeField]
    private CMNUILabel m_LabelTotalLevel;

    // チャートの実態.
    [DisplayName("チャート実態部")]
    [SerializeField]
    private UITexture m_ChartTexture;

    // チャート現在値のカラー.
    [DisplayName("チャート現在値 のカラー")]
    [SerializeField]
    private Color32 m_CurrentColor;

    // チャート一個前値のカラー.
    [SerializeField]
    [DisplayName("チャート一個前値 のカラー")]
    private Color32 m_PrevColor;

    // HPの名前ラベル.
    [DisplayName("HPの名前ラベル")]
    [SerializeField]
    private CMNUILabel m_LabelHp;

    // STRの名前ラベル.
    [SerializeField]
    [DisplayName("STRの名前ラベル")]
    private CMNUILabel m_LabelStr;

    // VITの名前ラベル.
    [DisplayName("Vitの名前ラベル")]
    [SerializeField]
    private CMNUILabel m_LabelVit;

    // DEXの名前ラベル.
    [SerializeField]
    [DisplayName("Dexの名前ラベル")]
    private CMNUILabel m_LabelDex;

    // AGIの名前ラベル.
    [SerializeField]
    [DisplayName("Agiの名前ラベル")]
    private CMNUILabel m_LabelAgi;

    /**
     * フィールド.
     */

    // 表示中のチャートクローン.
    private UITexture m_CloneChartTex = null;

    // 前回のチャート.
    private UITexture[] m_PrevChartTextureArray = null;

    // 現在の各パラメータ値.
    private ChartParam m_CurrentParam;

    // 前回の各パラメータ値.
    private ChartParam m_PrevParam;

    // チャートのアニメーション用の時間.
    private float m_AnimationTime;

    // 開始時の前回チャートの透明度.
    private byte m_PrevStartColorAlpha;

    // シンプルなアニメーション.
    private LerpAnimation m_LerpAnimation;

    // 開始時位置.
    private Vector3 m_FirstPos;

    // アニメーションが終わっているかどうか.
    private bool m_isAnimationEnd = true;

    // 最大値を返す.
    private float MaxHp
    {
        // Falls back to a built-in maximum when RuntimeData.radarChartParam is null; each stat
        // below follows the same pattern.
        get
        {
            if (RuntimeData.radarChartParam != null)
            {
                return RuntimeData.radarChartParam.max_hp;
            }
            return 5040.0f;
        }
    }
    private float MaxStr
    {
        get
        {
            if (RuntimeData.radarChartParam != null)
            {
                return RuntimeData.radarChartParam.max_str;
            }
            return 3053.0f;
        }
    }
    private float MaxVit
    {
        get
        {
            if (RuntimeData.radarChartParam != null)
            {
                return RuntimeData.radarChartParam.max_vit;
            }
            return 1592.0f;
        }
    }
    private float MaxAgi
    {
        get
        {
            if (RuntimeData.radarChartParam != null)
            {
                return RuntimeData.radarChartParam.max_agi;
            }
            return 2472.0f;
        }
    }
    private float MaxDex
    {
        get
        {
            if (RuntimeData.radarChartParam != null)
            {
                return RuntimeData.radarChartParam.max_dex;
            }
            return 2459.0f;
        }
    }

    // ------------------------------------------------------------
    /**
     * Unityイベント.
     */

    /// <summary>
    /// Awake.
    /// </summary>
    public void Awake()
    {
        // Without a chart texture, no clones are made and the axis labels are not set.
        if (m_ChartTexture == null)
        {
            return;
        }
        // The original and this clone together show the current chart: SetChart writes four axes
        // into the first and the fifth into the second.
        m_CloneChartTex = CloneChartTexture(m_ChartTexture);

        // 前回のチャート2種類をセットしておく.
        m_PrevChartTextureArray = new UITexture[2];
        for (int i = 0; i < m_PrevChartTextureArray.Length; ++i)
        {
            m_PrevChartTextureArray[i] = CloneChartTexture(m_ChartTexture);
            // Previous-chart textures draw one depth above the current chart, so the fading old
            // shape lies over the growing new one.
            m_PrevChartTextureArray[i].depth = m_ChartTexture.depth + 1;
        }

        // パラメータクリアー.
        m_PrevParam.Clear();
        m_CurrentParam.Clear();
        // The configured alpha is kept here because Update overwrites m_PrevColor.a every frame
        // while fading.
        m_PrevStartColorAlpha = m_PrevColor.a;

        // HP
        m_LabelHp.SafeText(UnitData.HEADER_MAX_HP);

        // STR
        m_LabelStr.SafeText(UnitData.HEADER_STR);

        // VIT
        m_LabelVit.SafeText(UnitData.HEADER_VIT);

        // DEX
        m_LabelDex.SafeText(UnitData.HEADER_DEX);

        // AGI
        m_LabelAgi.SafeText(UnitData.HEADER_AGI);
    }

    /// <summary>
    /// Update.
    /// </summary>
    public void Update()
    {
        // アニメーションが終わっていたら処理しない.
        if (m_isAnimationEnd)
        {
            return;
        }

        // 最新のパラメータ
        float tm = Mathf.Clamp(m_AnimationTime / SCALE_ANIMATION_LENGTH, 0.0f, 1.0f);
        // Interpolates from the old shape to the new one over 0.8 s; e.g. at 0.4 s, tm is 0.5 and
        // each axis is halfway.
        ChartParam param = ChartParam.Lerp(m_PrevParam, m_CurrentParam, tm);
        this.SetChart(m_ChartTexture, m_CloneChartTex, param, m_CurrentColor);

        // 以前のパラメータ
        float tmp = Mathf.Clamp((m_AnimationTime - ALPHA_ANIMATION_START) / SCALE_ANIMATION_LENGTH, 0.0f, 1.0f);
        // The fade starts at 0.6 s; e.g. at 1.0 s, tmp is (1.0 - 0.6) / 0.8 = 0.5, so alpha is
        // half the starting value.
        m_PrevColor.a = (byte)Mathf.Lerp(m_PrevStartColorAlpha, 0.0f, tmp);
        this.SetChart(m_PrevChartTextureArray[0], m_PrevChartTextureArray[1], m_PrevParam, m_PrevColor);

        // アニメーション終わった.
        if (m_AnimationTime > ALPHA_ANIMATION_START + SCALE_ANIMATION_LENGTH)
        {
            // The animation ends once the time passes 0.6 + 0.8 = 1.4 s, after both the shape
            // change and the fade have finished; this hides the previous-chart textures.
            this.EndAnimation();
        }

        // Time advances after drawing, so the first frame after StartAnimation draws at time 0,
        // which is the old shape.
        m_AnimationTime += Time.deltaTime;
    }

    /// <summary>
    /// テクスチャのインスタンスを作る.
    /// </summary>
    /// <param name="origin"></param>
    /// <returns></returns>
    private UITexture CloneChartTexture(UITexture origin)
    {
        if (origin == null)
        {
            return null;
        }

        // The copy shares the original's parent, position and scale, so both textures lie exactly
        // on top of each other.
        GameObject tmp = Instantiate(origin.gameObject) as GameObject;
        tmp.transform.parent = origin.transform.parent;
        tmp.transform.position = origin.transform.position;
        tmp.transform.localScale = origin.transform.localScale;

        return tmp.GetComponent<UITexture>();
    }

    // ------------------------------------------------------------
    /**
     * 他からのメソッド.
     */

    /// <summary>
    /// データを別途送ってくる.
    /// </summary>
    /// <param name="data"></param>
    public void SetData(TeamData data)
    {
        // チーム名
        if (m_LabelTeamName != null && data != null
            && data.name != null)
        {
            // The label gets fixed text and is set only when the team and its name are non-null.
            m_LabelTeamName.SafeText(TextData.GetText("ClubHouse", 30150));
        }

        // トータルレベル
        string teamString = this.GetTeamAllLevelString(data);
        // The summed level is inserted into a format text; it is "-" when there is no team or no
        // positive total.
        m_LabelTotalLevel.SafeText(CMNUtil.StrFormat(ElveVia.TextData.GetText("ClubHouse", 30151), teamString));

        //-----------------------------------------.
        // チャート.

        // 現在のをバックアップしておく.
        m_PrevParam.Copy(m_CurrentParam);

        // パラメータ計算.
        this.CalcChartParam(data);

        // The previous values are a copy of the old current values, so equality means the drawn
        // stats did not change.
        bool equals = m_CurrentParam.Equals(m_PrevParam);

        // 以前のと同じだったらアニメーションしない.
        this.SetChart(m_ChartTexture, m_CloneChartTex, m_PrevParam, m_CurrentColor);
        // The main chart is first drawn at the old values, which are the animation's starting
        // shape. It animates when the values changed or are all zero; otherwise the old values
        // equal the new ones and the chart is already right.
        if (!equals || m_CurrentParam.IsZero())
        {
            this.SetChart(m_PrevChartTextureArray[0], m_PrevChartTextureArray[1],
                    m_PrevParam, m_PrevColor);

            this.StartAnimation();
        }
    }

    /// <summary>
    /// 表示する.
    /// </summary>
    /// <param name="animation">アニメーションするか？</param>
    public void Show(bool animation)
    {
        base.gameObject.SetActive(true);

        // アニメーション時間.
        float time = 0.0f;
        if (animation)
        {
            // The slide takes 0.15 s when animated and 0 for an immediate move.
            time = 0.15f;
        }

        if (m_LerpAnimation == null)
        {
            // The start position is captured only when the animation component is first added, so
            // later calls always return to that spot.
            m_FirstPos = this.transform.position;
            m_LerpAnimation = base.gameObject.AddComponent<LerpAnimation>();
        }

        // Clearing the end callback stops an earlier Hide from deactivating the object after it is
        // shown.
        m_LerpAnimation.OnAnimeEnd = null;
        m_LerpAnimation.SetData(LerpAnimation.EMode.Absolute, m_FirstPos,
            this.transform.localScale, time, 0.0f);
    }

    /// <summary>
    /// 隠す.
    /// </summary>
    /// <param name="animation">アニメーションするか？</param>
    public void Hide(bool animation)
    {
        // アニメーション時間.
        float time = 0.0f;
        if (animation)
        {
            time = 0.15f;
        }

        if (m_LerpAnimation == null)
        {
            base.gameObject.SetActive(true);

            m_FirstPos = this.transform.position;
            m_LerpAnimation = base.gameObject.AddComponent<LerpAnimation>();
        }

        m_LerpAnimation.OnAnimeEnd = () => {
            // このアニメーションが終わったら、this.gameObjectを非アクティブにする.
            base.gameObject.SetActive(false);
        };
        // Hide slides one world unit to the right of the start position, and its end callback then
        // deactivates the object.
        m_LerpAnimation.SetData(LerpAnimation.EMode.Absolute, m_FirstPos + Vector3.right,
            this.transform.localScale, time, 0.0f);
    }

    /// <summary>
    /// アニメーションの初期化.
    /// </summary>
    private void StartAnimation()
    {
        m_AnimationTime = 0.0f;
        m_isAnimationEnd = false;

        // Needs at least two previous-chart textures; the animation flags are set even when they
        // are missing.
        if ((m_PrevChartTextureArray == null)
            || (m_PrevChartTextureArray.Length <= 1))
        {
            return;
        }

        foreach (UITexture tex in m_PrevChartTextureArray)
        {
            if (tex == null)
            {
                continue;
            }

            // Previous-chart textures are shown while the animation runs, and EndAnimation
            // disables them again.
            tex.enabled = true;
        }
    }

    /// <summary>
    /// アニメーションの終了.
    /// </summary>
    private void EndAnimation()
    {
        m_isAnimationEnd = true;

        if ((m_PrevChartTextureArray == null)
            || (m_PrevChartTextureArray.Length <= 1))
        {
            return;
        }

        foreach (UITexture tex in m_PrevChartTextureArray)
        {
            if (tex == null)
            {
                continue;
            }

            tex.enabled = false;
        }
    }

    /*-----------------------------------------------------------------*/

    /// <summary>
    ///  パラメータセット(UnitDataから各パラメータが表示されるようになる)
    /// </summary>
    /// <param name="data">使用しているチーム</param>
    private void CalcChartParam(TeamData data)
    {
        // Cleared first, so a null team or unit array leaves all axes at zero.
        m_CurrentParam.Clear();
        if (data == null || data.unitArray == null)
        {
            return;
        }

        // パラメータをセット.
        int count = 0;
        foreach(UnitData unit in data.unitArray)
        {
            if (unit == null)
            {
                continue;
            }

            // Each stat is base plus bonus, summed over the non-null units.
            m_CurrentParam.hp += unit.hp + unit.add_hp;
            m_CurrentParam.str += unit.str + unit.add_str;
            m_CurrentParam.vit += unit.vit + unit.add_vit;
            m_CurrentParam.agi += unit.agi + unit.add_agi;
            m_CurrentParam.dex += unit.dex + unit.add_dex;

            count++;
        }

        // 最大値に対する割合にする.
        m_CurrentParam.hp = m_CurrentParam.hp / MaxHp * 100.0f;
        // Each sum becomes a percentage of its maximum, e.g. an HP sum of 2520 against the
        // fallback 5040 gives 50.
        m_CurrentParam.str = m_CurrentParam.str / MaxStr * 100.0f;
        m_CurrentParam.vit = m_CurrentParam.vit / MaxVit * 100.0f;
        m_CurrentParam.agi = m_CurrentParam.agi / MaxAgi * 100.0f;
        m_CurrentParam.dex = m_CurrentParam.dex / MaxDex * 100.0f;

        // 目を引く対数曲線.
        float tmp;
        float logVal = 2.0f;
        float min = 20;
        float min_needlPosision = 20.0f;
        float max_needlPosision = 120.0f;
        float min_convert = Mathf.Log(min, logVal);
        // The mapping is value = (log2(p + 20) - log2(20)) * 100 / (log2(120) - log2(20)), so 0
        // maps to 0 and 100 to 100. Small stats are stretched: p = 40 gives log2(3) / log2(6) *
        // 100, about 61.
        float convert = 100.0f / (Mathf.Log((max_needlPosision), logVal) - Mathf.Log(min, logVal));

        tmp = Mathf.Log(m_CurrentParam.hp + min_needlPosision, logVal) - min_convert;
        m_CurrentParam.hp = tmp * convert;

        tmp = Mathf.Log(m_CurrentParam.str + min_needlPosision, logVal) - min_convert;
        m_CurrentParam.str = tmp * convert;

        tmp = Mathf.Log(m_CurrentParam.vit + min_needlPosision, logVal) - min_convert;
        m_CurrentParam.vit = tmp * convert;

        tmp = Mathf.Log(m_CurrentParam.agi + min_needlPosision, logVal) - min_convert;
        m_CurrentParam.agi = tmp * convert;

        tmp = Mathf.Log(m_CurrentParam.dex + min_needlPosision, logVal) - min_convert;
        m_CurrentParam.dex = tmp * convert;

        // 誤差が発生し過ぎたため.
        m_CurrentParam.hp = Mathf.Clamp(m_CurrentParam.hp, 0.0f, 100.0f);
        // Sums above the maximum map past 100, so every axis is clamped to the range 0 to 100.
        m_CurrentParam.str = Mathf.Clamp(m_CurrentParam.str, 0.0f, 100.0f);
        m_CurrentParam.vit = Mathf.Clamp(m_CurrentParam.vit, 0.0f, 100.0f);
        m_CurrentParam.agi = Mathf.Clamp(m_CurrentParam.agi, 0.0f, 100.0f);
        m_CurrentParam.dex = Mathf.Clamp(m_CurrentParam.dex, 0.0f, 100.0f);
    }

    /// <summary>
    /// チームの合計レベルを返す.
    /// </summary>
    private string GetTeamAllLevelString(TeamData data)
    {
        if (data == null || data.unitArray == null)
        {
            return "-";
        }

        // ユニットのレベル合計を取る.
        int totalLevel = 0;
        foreach (UnitData unit in data.unitArray)
        {
            if (unit == null)
            {
                continue;
            }

            totalLevel += unit.level;
        }

        // 0以下だとおかしい.
        if (totalLevel <= 0)
        {
            // A total of zero or less, such as a team with no units, shows "-".
            return "-";
        }

        return totalLevel.ToString();
    }

    /// <summary>
    ///  チャートの設置、tex1でGeometryのsetの終了を指示、tex2でパラメータ色数値の代入、有効、無効をしている
    /// </summary>
    /// <param name="tex1">TeamEditRadaChart_chartの背景イメージに対応した(つまり背景と一致した大きさ)</param>
    /// <param name="tex2">TeamEditRadaChart_chartの実態データUI(形が表示される場所)</param>
    /// <param name="param">パラメータ値</param>
    /// <param name="color">色</param>
    private void SetChart(UITexture tex1, UITexture tex2,
                            ChartParam param, Color32 color)
    {
        // パラメータのセット.
        float hp = param.hp;
        float str = param.str;
        float vit = param.vit;
        float dex = param.dex;
        float agi = param.agi;

        // 一旦、流し込み.
        UIGeometry g1 = tex1.geometry;
        // Both geometries are cleared, so each call rebuilds the shape from scratch.
        UIGeometry g2 = tex2.geometry;

        // フィルされないようにしている others/UITextureを参照してください.
        tex1.fillGeometry = false;
        tex2.fillGeometry = false;

        g1.Clear();
        g2.Clear();

        /* -------------------------------------------------------------*/
        // コードの仕様

        // 図形の方向(一定ごとの角度)
        Vector2 dirHp = new Vector2(Mathf.Sin(0.0f), Mathf.Cos(0.0f));
        // Directions are (sin, cos), so angle 0 points straight up and larger angles turn
        // clockwise; ordered by angle, the axes run HP, VIT, AGI, DEX, STR.
        Vector2 dirStr = new Vector2(Mathf.Sin(5.0265484f), Mathf.Cos(5.0265484f));
        Vector2 dirVit = new Vector2(Mathf.Sin(1.2566371f), Mathf.Cos(1.2566371f));
        Vector2 dirDex = new Vector2(Mathf.Sin(3.769911f), Mathf.Cos(3.769911f));
        Vector2 dirAgi = new Vector2(Mathf.Sin(2.5132742f), Mathf.Cos(2.5132742f));

        // パラメータ値による座標
        Vector3 posHp = new Vector3(dirHp.x * hp, dirHp.y * hp, 0.0f);
        // Each vertex lies along its axis at a distance equal to its 0-to-100 value.
        Vector3 posStr = new Vector3(dirStr.x * str, dirStr.y * str, 0.0f);
        Vector3 posVit = new Vector3(dirVit.x * vit, dirVit.y * vit, 0.0f);
        Vector3 posDex = new Vector3(dirDex.x * dex, dirDex.y * dex, 0.0f);
        Vector3 posAgi = new Vector3(dirAgi.x * agi, dirAgi.y * agi, 0.0f);

        // UV座標
        Vector2 offset = new Vector2(0.5f, 0.5f);
        // UVs put each axis at the texture's edge, half a unit from the centre, e.g. HP's
        // direction (0, 1) maps to (0.5, 1.0).
        Vector2 uvHp = dirHp * 0.5f + offset;
        Vector2 uvStr = dirStr * 0.5f + offset;
        Vector2 uvVit = dirVit * 0.5f + offset;
        Vector2 uvDex = dirDex * 0.5f + offset;
        Vector2 uvAgi = dirAgi * 0.5f + offset;

        /*-*/
        // 新しい値を突っ込んでいる.

        // 現在の値はパラメータ分、ステータス.
        g1.verts.Add(posHp);
        // The first texture gets a quad through HP, STR, DEX and AGI.
        g1.verts.Add(posStr);
        g1.verts.Add(posDex);
        g1.verts.Add(posAgi);

        g1.uvs.Add(uvHp);
        g1.uvs.Add(uvStr);
        g1.uvs.Add(uvDex);
        g1.uvs.Add(uvAgi);

        for (int i = 0; i < 4; ++i)
            g1.cols.Add(color);

        // vitは三角形.
        g2.verts.Add(posHp);
        // Repeating VIT collapses the second quad to the triangle HP, AGI, VIT, which together
        // with the first quad covers the five-sided shape.
        g2.verts.Add(posAgi);
        g2.verts.Add(posVit);
        g2.verts.Add(posVit);

        g2.uvs.Add(uvHp);
        g2.uvs.Add(uvDex);
        g2.uvs.Add(uvVit);
        g2.uvs.Add(uvVit);

        for (int i = 0; i < 4; ++i)
            g2.cols.Add(color);

        // 更新を通知する.
        tex1.SetDirty();
        tex1.SetDirty();

        // 一旦無効にしてからすぐ有効化し、その瞬間Geometryの適用が可能になり、表示可能になる.
        tex1.enabled = false;
        tex1.enabled = true;
        tex2.enabled = false;
        tex2.enabled = true;
    }

    /// <summary>
    /// チャートのパラメータ.
    /// </summary>
    private struct ChartParam
    {
        public float hp;
        public float str;
        public float dex;
        public float vit;
        public float agi;

        /// <summary>
        /// パラメータクリアー.
        /// </summary>
        public void Clear()
        {
            hp = 0.0f;
            str = 0.0f;
            dex = 0.0f;
            vit = 0.0f;
            agi = 0.0f;
        }

        /// <summary>
        /// 全部ゼロかどうか.
        /// </summary>
        /// <returns>true:全部ゼロ.</returns>
        public bool IsZero()
        {
            // Uses exact float comparison.
            return (hp == 0.0f) && (str == 0.0f) && (dex == 0.0f)
                && (vit == 0.0f) && (agi == 0.0f);
        }

        /// <summary>
        /// コピーする.
        /// </summary>
        /// <param name="param"></param>
        public void Copy(ChartParam param)
        {
            // Mutates in place, so it must be called on the field itself, as SetData does with
            // m_PrevParam.
            hp = param.hp;
            str = param.str;
            dex = param.dex;
            vit = param.vit;
            agi = param.agi;
        }

        /// <summary>
        /// 補完する.
        /// </summary>
        /// <param name="p1">パラ1.</param>
        /// <param name="p2">パラ2.</param>
        /// <param name="tm">時間.</param>
        /// <returns>補完したパラメータ.</returns>
        public static ChartParam Lerp(ChartParam p1, ChartParam p2, float tm)
        {
            ChartParam retParam;
            // Mathf.Lerp clamps tm to 0..1, so each result stays between the two inputs.
            retParam.hp = Mathf.Lerp(p1.hp, p2.hp, tm);
            retParam.str = Mathf.Lerp(p1.str, p2.str, tm);
            retParam.dex = Mathf.Lerp(p1.dex, p2.dex, tm);
            retParam.vit = Mathf.Lerp(p1.vit, p2.vit, tm);
            retParam.agi = Mathf.Lerp(p1.agi, p2.agi, tm);

            return retParam;
        }

        // ------------------------------------------------------------
        /**
         * オーバーライド.
         */

        /// <summary>
        /// イコールオーバーライド.
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public override bool Equals(object obj)
        {
            // Only another ChartParam can be equal, and its fields are compared exactly.
            if (obj.GetType() != typeof(ChartParam))
            {
                return false;
            }

            ChartParam param = (ChartParam)obj;

            return ((hp == param.hp) && (str == param.str) && (dex == param.dex)
                    && (vit == param.vit) && (agi == param.agi));
        }

        /// <summary>
        /// ハッシュコードオーバーライド.
        /// </summary>
        /// <returns></returns>
        public override int GetHashCode()
        {
            // The sum is truncated to int, so equal parameters always give equal hashes.
            return (int)(hp + str + dex + vit + agi);
        }
    }
}
