/*
 * Holds the inspector-set effect table for one battle action and plays its particles and sound
 * effects. Each public PlayEffect overload scans m_Data for entries of the requested TYPE. It
 * resolves a parent transform and spawn point (through GetTargetTransform for BattleUnit callers)
 * and a rotation (through GetTargetQuaternion), then hands the entry to CreateEffect. CreateEffect
 * either spawns at once with CreateParticle or starts EffectCoroutine, which spawns later and
 * moves the effect along curves toward a panel. Each handle CreateParticle makes is kept in
 * m_EffectList under its TYPE, and ClosePlayEffect and SetParentPlayEffect act on that shared
 * state. The ball speed, curve and view settings are only stored here and read out through
 * getters.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public partial class BattleEffectData : ElveVia.CMNBehaviour
{
    /// <summary>
    /// Selects the moment an entry plays at, since PlayEffect only plays entries whose m_Type
    /// equals the requested value. MAX is the count used to size m_EffectList, so any new value
    /// must go before it and get its own list there.
    /// </summary>
    public enum TYPE
    {
        [DisplayNameAttribute("発動時")]
        MOTION,
        [DisplayNameAttribute("攻撃時(通常再生)")]
        ATTACK_1,
        [DisplayNameAttribute("攻撃時(地面ライン再生)")]
        ATTACK_2,
        [DisplayNameAttribute("着弾時")]
        IMPACT,
        [DisplayNameAttribute("ターゲットに出す")]
        TARGET,
        [DisplayNameAttribute("カットイン再生時")]
        CUTIN,
        [DisplayNameAttribute("補助時")]
        SUPPORT,

        [DisplayNameAttribute("-")]
        MAX,
    }

    /// <summary>
    /// Read by GetTargetTransform in the BattleUnit overloads to pick the parent transform. MYSELF
    /// has no case there and falls through to the unit's unitPosTf. BETWEEN_PANELS also selects the
    /// curve flight in CreateEffect.
    /// </summary>
    public enum BIRTH_TYPE
    {
        [DisplayNameAttribute("自分orターゲット")]
        MYSELF,
        [DisplayNameAttribute("ボール")]
        BALL,
        [DisplayNameAttribute("手")]
        HAND,
        [DisplayNameAttribute("自分コート中央")]
        MYSELF_COURT,
        [DisplayNameAttribute("相手コート中央")]
        RIVAL_COURT,
        [DisplayNameAttribute("画面中央")]
        CENTER,
        [DisplayNameAttribute("頭")]
        HEAD,
        [DisplayNameAttribute("ターゲットのパネル")]
        TARGET_PANEL,
        [DisplayNameAttribute("2つのパネル間")]
        BETWEEN_PANELS,
    }

    /// <summary>
    /// In CreateParticle, NONE forces a world identity rotation and LOCAL applies the computed
    /// rotation relative to the parent. The other values decide how GetTargetQuaternion builds the
    /// rotation.
    /// </summary>
    public enum DIR_TYPE
    {
        [DisplayNameAttribute("なし[ワールド0,0,0]")]
        NONE,
        [DisplayNameAttribute("進行方向")]
        DIRECTION,
        [DisplayNameAttribute("自分コート中央方向")]
        MYSELF_DIRECTION,
        [DisplayNameAttribute("相手コート中央方向")]
        RIVAL_DIRECTION,
        [DisplayNameAttribute("自分の向いている方向")]
        MYSELF,
        [DisplayNameAttribute("ローカル方向")]
        LOCAL,
    }

    public enum TARGET_MOTION_TYPE
    {
        [DisplayNameAttribute("なし")]
        NONE,
        [DisplayNameAttribute("アップモーション")]
        UP,
        [DisplayNameAttribute("ダウンモーション")]
        DOWN,
    }

    /// <summary>
    /// MAX is the default and means no timing is set. CreateEffect only uses the delayed curve
    /// flight when both this and LANDING_TYPE differ from MAX.
    /// </summary>
    public enum DELAY_TYPE
    {
        [DisplayNameAttribute("秒数でディレイを指定(絶対)")]
        ABSOLUTE,
        [DisplayNameAttribute("割合でディレイを指定(相対)")]
        RELATIVE,

        [DisplayNameAttribute("-")]
        MAX,
    }

    /// <summary>
    /// Chooses whether m_LandingTime is seconds or a fraction of the frames left until the catch
    /// contact frame when the flight starts.
    /// </summary>
    public enum LANDING_TYPE
    {
        [DisplayNameAttribute("秒数で指定(絶対)")]
        ABSOLUTE,
        [DisplayNameAttribute("割合で指定(相対)")]
        RELATIVE,

        [DisplayNameAttribute("-")]
        MAX,
    }

    public enum BALL_VIEW_TYPE
    {
        [DisplayNameAttribute("非表示(モーション再生タイミング)")]
        OFF_MOTION,
        [DisplayNameAttribute("非表示(手からボールを離すタイミング)")]
        OFF_HAND,
        [DisplayNameAttribute("常に表示")]
        ON,
    }

    /// <summary>
    /// One row of the table. Several rows may share a TYPE, and all of them play on the same call.
    /// </summary>
    [System.Serializable]
    public class EffectData
    {
        [DisplayNameAttribute("タイプ")]
        public TYPE m_Type = TYPE.MOTION;
        [DisplayNameAttribute("発生オブジェクト")]
        public GameObject m_Object = null;
        [DisplayNameAttribute("親にくっつける")]
        public bool m_ParentEnable = false;

        [DisplayNameAttribute("発生場所")]
        public BIRTH_TYPE m_BirthType = BIRTH_TYPE.MYSELF;
        [DisplayNameAttribute("方向タイプ")]
        public DIR_TYPE m_DirType = DIR_TYPE.DIRECTION;
        /// <summary>
        /// Used only by the attack overload of PlayEffect, which scales the caller's dist vector by
        /// it. For example, dist (1,0,0) with 0.4 moves the spawn point 0.4 along x.
        /// </summary>
        [DisplayNameAttribute("出現間隔[地面出現距離]")]
        public float m_Attack2Dist = 0.4f;
        
        [DisplayNameAttribute("ターゲット先モーション変更")]
        public TARGET_MOTION_TYPE m_TargetMotion = TARGET_MOTION_TYPE.NONE;

        [DisplayNameAttribute("SE鳴らす")]
        public bool m_SEEnable = false;
        /// <summary>
        /// This is the value PlayOneShot receives when m_SEEnable is set.
        /// </summary>
        [HideInInspector]
        public string m_SEName = string.Empty;
        [CallFunctionAttribute("DrawSoundList", false)]
        public int m_SEKey = 0;

        [DisplayNameAttribute("再生までのディレイ指定方法")]
        public DELAY_TYPE m_DelayType = DELAY_TYPE.MAX;
        /// <summary>
        /// Seconds when ABSOLUTE, or a fraction of the release-to-contact frame span when RELATIVE.
        /// Either way it is counted from the ball release frame.
        /// </summary>
        [DisplayNameAttribute("再生までのディレイ時間")]
        public float m_DelayTime = 0;

        /// <summary>
        /// Evaluated with the flight fraction 0..1 in EffectCoroutine. The forward value scales the
        /// start-to-target vector, so 0 stays at the attacker's feet and 1 reaches the target. The
        /// horizontal value scales a sideways vector, and the vertical value is a height. All three
        /// must be set or the coroutine stops.
        /// </summary>
        [DisplayNameAttribute("曲線軌道(進行方向)")]
        public AnimationCurve m_ForwardPos = null;
        [DisplayNameAttribute("曲線軌道(垂直方向)")]
        public AnimationCurve m_VerticalPos = null;
        [DisplayNameAttribute("曲線軌道(水平方向)")]
        public AnimationCurve m_HorizontalPos = null;
        [DisplayNameAttribute("滞空時間指定方法")]
        public LANDING_TYPE m_LandingType = LANDING_TYPE.MAX;
        [DisplayNameAttribute("滞空時間(再生～着弾)")]
        public float m_LandingTime = 1;

        /// <summary>
        /// Spawned at the target transform when the flight ends. It is not added to m_EffectList,
        /// so ClosePlayEffect does not close it.
        /// </summary>
        [DisplayNameAttribute("曲線終了時Obj")]
        public GameObject m_LandinbgObject = null;
        [DisplayNameAttribute("曲線終了時SE鳴らす")]
        public bool m_LandinbgSEEnable = false;
        [HideInInspector]
        public string m_LandingSEName = string.Empty;
        [CallFunctionAttribute("DrawLandingSoundList", false)]
        public int m_LandinbgSEKey = 0;


        void DrawSoundList(AttributeVariable variable)
        {
        }

        void DrawLandingSoundList(AttributeVariable variable)
        {
        }
    }

    [DisplayNameAttribute("識別名")]
    [SerializeField]
    string m_NameJp = string.Empty;
    [DisplayNameAttribute("ボールのスピード")]
    [SerializeField]
    float m_BallSpeed = 1.6f;
    [DisplayNameAttribute("ボールスピードの反比例定数")]
    [SerializeField]
    float m_BallProportionConst = 0.98f;
    [DisplayNameAttribute("ボールの距離スケールカーブ")]
    [SerializeField]
    AnimationCurve m_BallCurveTime = null;
    [DisplayNameAttribute("ボールの高さ")]
    [SerializeField]
    AnimationCurve m_VerticalPos = null;
    [DisplayNameAttribute("ボールの水平法方向")]
    [SerializeField]
    AnimationCurve m_HorizontalPos = null;
    [DisplayNameAttribute("ボール表示/非表示")]
    [SerializeField]
    BALL_VIEW_TYPE m_BallViewType = BALL_VIEW_TYPE.OFF_HAND;
    [DisplayNameAttribute("着弾時に親から切り離す")]
    [SerializeField]
    bool m_HitDetachEnable = true;

    [DisplayNameAttribute("エフェクトデータ")]
    [SerializeField]
    EffectData[] m_Data = null;

    /// <summary>
    /// Handles made by CreateParticle, one list per TYPE indexed by its int value. The initializer
    /// holds seven lists to match TYPE.MAX, so the count must change with the enum.
    /// </summary>
    private List<ParticleEffectManager.EffectData>[] m_EffectList = new List<ParticleEffectManager.EffectData>[(int)TYPE.MAX]
    {
        new List<ParticleEffectManager.EffectData>(),
        new List<ParticleEffectManager.EffectData>(),
        new List<ParticleEffectManager.EffectData>(),
        new List<ParticleEffectManager.EffectData>(),
        new List<ParticleEffectManager.EffectData>(),
        new List<ParticleEffectManager.EffectData>(),
        new List<ParticleEffectManager.EffectData>(),
    };

    /// <summary>
    /// new hides an inherited member of the same name, so which value is read depends on the static
    /// type used.
    /// </summary>
    public new string NameJp { get { return m_NameJp; } }
    public float ballSpeed { get { return m_BallSpeed; } }
    public float ballProportionConst { get { return m_BallProportionConst; } }
    public AnimationCurve ballCurveTime { get { return m_BallCurveTime; } }
    public AnimationCurve verticalPos { get { return m_VerticalPos; } }
    public AnimationCurve horizontalPos { get { return m_HorizontalPos; } }
    public BALL_VIEW_TYPE ballViewType { get { return m_BallViewType; } }
    public bool hitDetachEnable { get { return m_HitDetachEnable; } }

    /// <summary>
    /// Returns the array itself, so a caller that changes its elements changes this component's
    /// table.
    /// </summary>
    public EffectData[] GetData()
    {
        return m_Data;
    }

    /// <summary>
    /// エフェクト再生
    /// 汎用系
    /// </summary>
    public bool PlayEffect(TYPE tp, Transform trans, Vector3 pos, Quaternion quat)
    {
        // True when at least one entry matched tp; false when none did, including for an empty
        // table.
        bool ret = false;
        EffectData[] data = m_Data;

        foreach (EffectData target in data)
        {
            if (tp == target.m_Type)
            {
                Transform setTf = trans;
                //親に引っ付ける指定じゃないときは、無理やり位置と方向を変える
                Vector3 setPos = pos;
                // Without parent attachment, the local position of trans is folded into the spawn
                // point and no parent is passed on. This equals trans's world position only when
                // its parent sits at the origin without rotation or scale.
                if (!target.m_ParentEnable && trans != null)
                {
                    setPos += trans.localPosition;
                    setTf = null;
                }

                // No unit is passed, so MYSELF keeps the caller's quat, while NONE still gives
                // identity.
                Quaternion rot = GetTargetQuaternion(target.m_DirType, null, quat);
                CreateEffect(tp, target, setTf, setPos, rot);

                //SE再生
                if (target.m_SEEnable)
                {
                    ElveVia.SEPlayer.PlayOneShot(target.m_SEName, 1.0f, 1.0f);
                }

                ret = true;
            }
        }

        return ret;
    }

    /// <summary>
    /// エフェクト再生
    /// ターゲットを元に再生
    /// </summary>
    public bool PlayEffect(TYPE tp, Transform trans, Vector3 pos, Vector3 targetPos)
    {
        bool ret = false;
        EffectData[] data = m_Data;

        foreach (EffectData target in data)
        {
            if (tp == target.m_Type)
            {
                Transform setTf = trans;
                //親に引っ付ける指定じゃないときは、無理やり位置と方向を変える
                Vector3 setPos = pos;
                if (!target.m_ParentEnable && trans != null)
                {
                    setPos += trans.localPosition;
                    setTf = null;
                }

                // Faces from setPos (plus the parent's local position when still parented) toward
                // targetPos. With a null unit, the court direction types keep the passed
                // targetPos.
                Quaternion rot = GetTargetQuaternion(target.m_DirType, null, setPos, setTf, targetPos);
                CreateEffect(tp, target, setTf, setPos, rot);

                //SE再生
                if (target.m_SEEnable)
                {
                    ElveVia.SEPlayer.PlayOneShot(target.m_SEName, 1.0f, 1.0f);
                }

                ret = true;
            }
        }

        return ret;
    }

    /// <summary>
    /// エフェクト再生
    /// 攻撃のみ
    /// </summary>
    public bool PlayEffect(TYPE tp, Transform trans, Vector3 pos, Vector3 dist, Quaternion quat)
    {
        bool ret = false;
        EffectData[] data = m_Data;

        foreach (EffectData target in data)
        {
            if (tp == target.m_Type)
            {
                Transform setTf = trans;
                //親に引っ付ける指定じゃないときは、無理やり位置と方向を変える
                Vector3 setPos = pos + dist * target.m_Attack2Dist;
                if (!target.m_ParentEnable && trans != null)
                {
                    setPos += trans.localPosition;
                    setTf = null;
                }

                Quaternion rot = GetTargetQuaternion(target.m_DirType, null, pos, setTf, setPos);
                CreateEffect(tp, target, setTf, setPos, rot);

                //SE再生
                if (target.m_SEEnable)
                {
                    ElveVia.SEPlayer.PlayOneShot(target.m_SEName, 1.0f, 1.0f);
                }

                ret = true;
            }
        }
        return ret;
    }

    /// <summary>
    /// エフェクト再生
    /// バトルユニット関連のみ
    /// </summary>
    public bool PlayEffect(TYPE tp, BattleUnit unit, Vector3 pos, Quaternion quat, bool motionEnable = false)
    {
        bool ret = false;
        EffectData[] data = m_Data;

        foreach (EffectData target in data)
        {
            if (tp == target.m_Type)
            {
                // For the court birth types, GetTargetTransform shifts pos itself and returns
                // null, so no transform offset is added below.
                Transform setTf = GetTargetTransform(target, unit, ref pos);
                Vector3 setPos = pos;
                if (!target.m_ParentEnable && setTf != null)
                {
                    // HAND adds the grab point's world position, while other birth types add only
                    // the local position of their transform.
                    if (target.m_BirthType == BIRTH_TYPE.HAND)
                        setPos += setTf.position;
                    else
                        setPos += setTf.localPosition;

                    setTf = null;
                }

                // With a unit present, MYSELF takes the unit's facing. The direction types keep
                // quat as given.
                Quaternion rot = GetTargetQuaternion(target.m_DirType, unit, quat);
                CreateEffect(tp, target, setTf, setPos, rot);

                // Motion changes are off here unless the caller asks. Each matching UP or DOWN
                // entry sends a one-shot motion to the same unit.
                if (motionEnable)
                {
                    if (target.m_TargetMotion == TARGET_MOTION_TYPE.UP)
                        unit.SetOneShotMotion(Battle.UnitState.UpEffect, 0);
                    else if (target.m_TargetMotion == TARGET_MOTION_TYPE.DOWN)
                        unit.SetOneShotMotion(Battle.UnitState.DownEffect, 0);
                }

                //SE再生
                if (target.m_SEEnable)
                {
                    ElveVia.SEPlayer.PlayOneShot(target.m_SEName, 1.0f, 1.0f);
                }

                ret = true;
            }
        }

        return ret;
    }

    /// <summary>
    /// エフェクト再生
    /// バトルユニット関連のみ
    /// </summary>
    public bool PlayEffect(TYPE tp, BattleUnit unit, Vector3 pos, Vector3 targetPos, bool motionEnable = true)
    {
        bool ret = false;
        EffectData[] data = m_Data;

        foreach (EffectData target in data)
        {
            if (tp == target.m_Type)
            {
                Transform setTf = GetTargetTransform(target, unit, ref pos);
                Vector3 setPos = pos;
                if (!target.m_ParentEnable && setTf != null)
                {
                    if (target.m_BirthType == BIRTH_TYPE.HAND)
                        setPos += setTf.position;
                    else
                        setPos += setTf.localPosition;

                    setTf = null;
                }

                // For MYSELF_DIRECTION and RIVAL_DIRECTION, the unit's team replaces targetPos
                // with a court centre before the look rotation is built.
                Quaternion rot = GetTargetQuaternion(target.m_DirType, unit, setPos, setTf, targetPos);
                CreateEffect(tp, target, setTf, setPos, rot);

                // motionEnable defaults to true in this overload, unlike the quaternion one.
                if (motionEnable)
                {
                    if (target.m_TargetMotion == TARGET_MOTION_TYPE.UP)
                        unit.SetOneShotMotion(Battle.UnitState.UpEffect, 0);
                    else if (target.m_TargetMotion == TARGET_MOTION_TYPE.DOWN)
                        unit.SetOneShotMotion(Battle.UnitState.DownEffect, 0);
                }

                //SE再生
                if (target.m_SEEnable)
                {
                    ElveVia.SEPlayer.PlayOneShot(target.m_SEName, 1.0f, 1.0f);
                }

                ret = true;
            }
        }

        return ret;
    }

    /// <summary>
    /// 発生場所を取得
    /// バトルユニット依存
    /// </summary>
    Transform GetTargetTransform(EffectData data, BattleUnit unit, ref Vector3 pos)
    {
        // BALL, HAND, HEAD and the panel types leave pos as given. A null result means the spawn
        // uses pos with no parent.
        switch (data.m_BirthType)
        {
        case BIRTH_TYPE.BALL:
            return BattleBall.BallShow;

        case BIRTH_TYPE.HAND:
            return unit.ballGrabTf;

        case BIRTH_TYPE.HEAD:
            return unit.bnHead;

        // The court centres are the same points the direction types use; the effect is placed
        // there under the default effect root.
        case BIRTH_TYPE.MYSELF_COURT:
            // For team key 0, its own court sits at x = -1.5 and the rival court at +1.5; any
            // other key mirrors this.
            pos += new Vector3((unit.M_TeamKey == 0) ? -1.5f : 1.5f, 0.0f, 0.0f);
            return null;

        case BIRTH_TYPE.RIVAL_COURT:
            pos += new Vector3((unit.M_TeamKey == 0) ? 1.5f : -1.5f, 0.0f, 0.0f);
            return null;

        case BIRTH_TYPE.CENTER:
            return null;

        // Both take the panel the shot is aimed at, on the side opposite the ball owner; for
        // BETWEEN_PANELS it is the end point of the curve flight.
        case BIRTH_TYPE.TARGET_PANEL:
        case BIRTH_TYPE.BETWEEN_PANELS:
            // The tens digit of ownershipUnitClogsNo is subtracted from 1, so tens digit 0 gives
            // side 1 and tens digit 1 gives side 0. For example, 12 gives GetPanelTf(0,
            // shotTargetPanelNo).
            return BattleStageManager.GetPanelTf(1 - BattleBall.ownershipUnitClogsNo / 10, BattleManager.shotTargetPanelNo);
        }

        // MYSELF and any value without a case use the unit's position transform.
        return unit.unitPosTf;
    }

    /// <summary>
    /// 方向を取得
    /// バトルユニット依存
    /// </summary>
    Quaternion GetTargetQuaternion(DIR_TYPE dirType, BattleUnit unit, Quaternion quat)
    {
        // The direction types pass the caller's rotation through here; only the targetPos overload
        // computes a facing for them.
        switch (dirType)
        {
        case DIR_TYPE.NONE:
            quat = Quaternion.identity;
            break;

        case DIR_TYPE.RIVAL_DIRECTION:
        case DIR_TYPE.DIRECTION:
        case DIR_TYPE.MYSELF_DIRECTION:
        case DIR_TYPE.LOCAL:
            break;

        case DIR_TYPE.MYSELF:
            if (unit != null)
                quat = unit.unitDirection.localRotation;
            break;
        }

        return quat;
    }

    /// <summary>
    /// 方向を取得
    /// バトルユニット依存
    /// </summary>
    Quaternion GetTargetQuaternion(DIR_TYPE dirType, BattleUnit unit, Vector3 offset, Transform targetTrans, Vector3 targetPos)
    {
        // LOCAL has no case, so it returns identity here, the same as NONE.
        Quaternion quat = Quaternion.identity;
        Vector3 startPos = offset;
        switch (dirType)
        {
        case DIR_TYPE.DIRECTION:
            if (targetTrans != null)
                startPos += targetTrans.localPosition;

            // If targetPos equals the start point, the look vector is zero and no facing results.
            quat = Quaternion.LookRotation(targetPos - startPos);
            break;

        case DIR_TYPE.MYSELF_DIRECTION:
            if (targetTrans != null)
                startPos += targetTrans.localPosition;

            if (unit != null)
            {
                // Team 0's own court centre is at x = -1.5, matching GetTargetTransform; without a
                // unit, the passed targetPos is kept. For example, team 1 starting at the origin
                // gives LookRotation((1.5,0,0)), facing +x.
                if(unit.M_TeamKey == 0)
                    targetPos = new Vector3(-1.5f, 0.0f, 0.0f);
                else
                    targetPos = new Vector3(1.5f, 0.0f, 0.0f);
            }

            quat = Quaternion.LookRotation(targetPos - startPos);
            break;

        case DIR_TYPE.RIVAL_DIRECTION:
            if (targetTrans != null)
                startPos += targetTrans.localPosition;

            if (unit != null)
            {
                // Mirror of the case above: team 0 faces toward x = +1.5.
                if (unit.M_TeamKey == 0)
                    targetPos = new Vector3(1.5f, 0.0f, 0.0f);
                else
                    targetPos = new Vector3(-1.5f, 0.0f, 0.0f);
            }

            quat = Quaternion.LookRotation(targetPos - startPos);
            break;

        case DIR_TYPE.MYSELF:
            if (unit != null)
                quat = unit.unitDirection.localRotation;
            break;

        case DIR_TYPE.NONE:
            break;
        }

        return quat;
    }

    /// <summary>
    /// エフェクト生成
    /// 再生
    /// </summary>
    void CreateEffect(TYPE tp, EffectData data, Transform targetTrans, Vector3 offset, Quaternion rot)
    {
        // Entries without a prefab spawn nothing, yet the PlayEffect loops still count them as
        // played and still play their SE.
        if (data.m_Object == null)
            return;

        // The coroutine path needs the between-panels birth type plus both timing modes set;
        // otherwise the effect spawns on this call.
        if (data.m_BirthType == BIRTH_TYPE.BETWEEN_PANELS
            && data.m_DelayType != DELAY_TYPE.MAX && data.m_LandingType != LANDING_TYPE.MAX)
        {
            StartCoroutine(EffectCoroutine(tp, data, targetTrans, offset, rot));
        }
        else
        {
            CreateParticle(tp, data, targetTrans, offset, rot);
        }
    }

    /// <summary>
    /// エフェクト生成
    /// 再生
    /// </summary>
    ParticleEffectManager.EffectData CreateParticle(TYPE tp, EffectData data, Transform targetTrans, Vector3 offset, Quaternion rot)
    {
        // The spawn is made with identity rotation, and rotation is set afterwards so NONE can use
        // a world assignment and LOCAL a local one. Scale is reset, and mesh renderers are turned
        // on, the opposite of what ClosePlayEffect does.
        ParticleEffectManager.EffectData ret = BattleManager.Instance.PlayEffect(data.m_Object, targetTrans, offset, Quaternion.identity, 0f);
        ret.gameObject.transform.localScale = Vector3.one;
        SetModelView(ret.gameObject, true);
        if (data.m_DirType == DIR_TYPE.NONE)
            ret.gameObject.transform.rotation = Quaternion.identity;
        else if (data.m_DirType == DIR_TYPE.LOCAL)
            ret.gameObject.transform.localRotation = rot;
        else
            ret.gameObject.transform.rotation = rot;

        // Effects parented to the ball drop the computed rotation and take the ball's orientation,
        // unless NONE has already fixed a world identity.
        if (data.m_BirthType == BIRTH_TYPE.BALL && targetTrans != null)
        {
            if (data.m_DirType != DIR_TYPE.NONE)
            {
                ret.gameObject.transform.localRotation = Quaternion.identity;
            }
        }

        // Tracked under its type so ClosePlayEffect and SetParentPlayEffect can reach it later.
        m_EffectList[(int)tp].Add(ret);
        return ret;
    }

    /// <summary>
    /// 地面ライン再生用のコルーチン
    /// </summary>
    IEnumerator EffectCoroutine(TYPE tp, EffectData data, Transform targetTrans, Vector3 offset, Quaternion rot)
    {
        // Needs an ATTACK_1 entry with all three curves and a target transform. In the BattleUnit
        // overloads, the panel transform only reaches here when m_ParentEnable is set, since
        // otherwise setTf is nulled.
        if (data == null 
            || data.m_ForwardPos == null || data.m_VerticalPos == null || data.m_HorizontalPos == null 
            || data.m_Type != TYPE.ATTACK_1 || targetTrans == null)
        {
            BattleDebug.LogError("攻撃時(通常再生)でないと処理できません: " + data.m_Type + "   ターゲット:" + targetTrans);
            yield break;
        }

        //ディレイを適用
        int tmpReleaseFrame = BattleBall.GetBattleTimeFrame(Battle.FrameType.RELEASE_BALL);
        int tmpContactFrame = BattleBall.GetBattleTimeFrame(Battle.FrameType.CATCH_CONTACT);
        // ABSOLUTE converts seconds to frames with updateTime: 0.5 s at an updateTime of 1/60 is
        // 30 frames. RELATIVE scales the release-to-contact span: 0.5 of frames 20..40 is 10. With
        // release at frame 20, the wait ends at frame 50 or 30.
        int delayCloseFrame = data.m_DelayType == DELAY_TYPE.ABSOLUTE ? (int)(data.m_DelayTime * (1.0f / BattleTime.updateTime)) : (int)(data.m_DelayTime * (tmpContactFrame - tmpReleaseFrame));
        delayCloseFrame += tmpReleaseFrame;
        // Waits one frame at a time until the battle frame counter reaches that frame; if it is
        // already past, spawning happens at once.
        while (delayCloseFrame > BattleTime.currentBattleFrame)
        {
            yield return null;
        }

        //生成して再生
        ParticleEffectManager.EffectData tmpEffect = CreateParticle(tp, data, targetTrans, offset, rot);

        //アニメーションカーブ取得
        AnimationCurve tmpForwardPos = data.m_ForwardPos;
        AnimationCurve tmpVerticalPos = data.m_VerticalPos;
        AnimationCurve tmpHorizontalPos = data.m_HorizontalPos;

        //発生地点・終着地点と、そのベクトル
        Vector3 startPos = BattleManager.GetUnit(BattleBall.ownershipUnitClogsNo / 10, BattleBall.ownershipUnitClogsNo % 10).unitPosTf.position;    //発生地点は、アタックしたユニットの足元
        Vector3 closePos = targetTrans.position;
        Vector3 dirForward = closePos - startPos;                   //進行方向のベクトル
        // Perpendicular to the flight in the horizontal plane. It has length 1 when the flight is
        // level and grows shorter the steeper the flight is.
        Vector3 dirHorizontal = Vector3.Cross(dirForward.normalized, Vector3.up);           //右側のベクトル

        //終着地点に向かって移動
        float rate = 0.0f;
        Transform tempTf = tmpEffect.gameObject.transform;
        Vector3 tmpPos = Vector3.zero;
        int tmpCountStartFrame = BattleTime.currentBattleFrame;
        // ABSOLUTE converts seconds to frames. RELATIVE is a fraction of the frames left until
        // catch contact: 1.0 with start 30 and contact 40 gives close frame 40. If contact has
        // already passed, that span is clamped to 0.
        int tmpCountCloseFrame = data.m_LandingType == LANDING_TYPE.ABSOLUTE ? tmpCountStartFrame + (int)(data.m_LandingTime * (1.0f / BattleTime.updateTime)) : tmpCountStartFrame + (int)(data.m_LandingTime * Mathf.Max(0, tmpContactFrame - tmpCountStartFrame));
        // A zero span makes the first rate 0/0, which is NaN. The loop condition then fails, so
        // the curve movement is skipped and landing follows at once.
        float denominator = tmpCountCloseFrame - tmpCountStartFrame;
        // rate is recomputed from the battle frame counter on each pass, so it follows battle time
        // rather than the loop count. For example, start 30, close 60 and frame 45 give 0.5.
        for (rate = (BattleTime.currentBattleFrame - tmpCountStartFrame) / denominator; rate < 1.0f; rate = (BattleTime.currentBattleFrame - tmpCountStartFrame) / denominator)
        {
            tmpPos = startPos
                             + dirForward * tmpForwardPos.Evaluate(rate)
                             + dirHorizontal * tmpHorizontalPos.Evaluate(rate)
                             + Vector3.up * tmpVerticalPos.Evaluate(rate);

            // Turning toward the new point before moving keeps the effect facing its direction of
            // travel. The inequality check avoids looking at its own position.
            if (tempTf.position != tmpPos)
                tempTf.LookAt(tmpPos, Vector3.up);

            tempTf.position = tmpPos;

            yield return null;
        }

        if (data.m_LandinbgObject != null)
        {
            BattleManager.Instance.PlayEffect(data.m_LandinbgObject, targetTrans, Vector3.zero, Quaternion.identity, 0f);
        }

        //SE再生
        if (data.m_LandinbgSEEnable && data.m_LandingSEName != string.Empty)
        {
            ElveVia.SEPlayer.PlayOneShot(data.m_LandingSEName, 1.0f, 1.0f);
        }

        yield break;
    }

    /// <summary>
    /// エフェクト閉じる
    /// </summary>
    public void ClosePlayEffect(TYPE tp)
    {
        // Closes and hides every tracked handle of the type, then empties the list so a later call
        // does not touch them again.
        foreach(ParticleEffectManager.EffectData x in m_EffectList[(int)tp])
        {
            x.Close();
            SetModelView(x.gameObject, false);
        }

        m_EffectList[(int)tp].Clear();
    }

    void SetModelView(GameObject target, bool enable)
    {
        // GetComponentsInChildren includes the object itself but skips inactive children. Only
        // MeshRenderer components are toggled, not other renderer kinds.
        MeshRenderer[] renderList = target.GetComponentsInChildren<MeshRenderer>();
        foreach (MeshRenderer renderer in renderList)
        {
            renderer.enabled = enable;
        }
    }

    /// <summary>
    /// エフェクト再生したエフェクトの親をセットする
    /// </summary>
    public void SetParentPlayEffect(TYPE tp, Transform parent)
    {
        // Setting transform.parent keeps each effect's world position and rotation. Handles
        // already removed by ClosePlayEffect are not moved.
        foreach (ParticleEffectManager.EffectData x in m_EffectList[(int)tp])
        {
            x.gameObject.transform.parent = parent;
        }
    }
}
