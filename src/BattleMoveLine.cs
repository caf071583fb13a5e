/*
 * Draws a unit's movement path as a LineRenderer sampled at 20 evenly spaced parameters on a curve
 * that BattleUtil.GetUnitMoveCurvePoint computes from control points. SetControllPointList either
 * redraws the line at once or, when control points already exist and a positive duration is given,
 * starts SetHomotopy to morph the old sampled curve into the new one over several frames. One
 * duration value gives a plain point-by-point blend. Any other duration reshapes the blended curve
 * each frame so that its end follows the unit set by Initialize. Update scrolls the texture while
 * the line is enabled, and Clear empties everything and stops a running morph.
 */
using UnityEngine;
using System.Collections;
using Battle;

[RequireComponent(typeof(LineRenderer))]
public class BattleMoveLine : ElveVia.CMNBehaviour
{
    /// <summary>
    /// Sample parameter t = ii / 19 runs from 0 to 1 inclusive, so the first and last samples are
    /// the curve's two ends.
    /// </summary>
    private const int kApproximatePtNum = 20;
    /// <summary>
    /// SetHomotopy compares the duration to this value with exact float equality to choose its
    /// plain blend branch.
    /// </summary>
    private const float kTakeSec_HomotopyOpt = 0.2f;

    bool m_Enable;
    LineRenderer m_Line;
    /// <summary>
    /// Sampled curve before and after a change; both SetHomotopy loops stop when Clear sets these
    /// to null.
    /// </summary>
    Vector3[] m_ActualPtListOld;
    Vector3[] m_ActualPtListNew;
    Vector3[] m_CtrlPtList;
    BattleUnit m_MoveUnit;

    // コントローラ用座標群の取得
    public Vector3[] ctrlPtList
    {
        get
        {
            return m_CtrlPtList;
        }
    }

    // 初期化
    private void Awake()
    {
        m_Enable = false;
        m_Line = GetComponent<LineRenderer>();
        m_Line.SetWidth(0.125f, 0.05f);
    }

    // 動かすユニットを設定
    public void Initialize( BattleUnit moveUnit )
    {
        m_MoveUnit = moveUnit;
    }

    // 破裂線の更新
    private void Update()
    {
        if(m_Enable)
        {
            // The offset's x is minus the elapsed time, and SetTextureOffset wraps it into [0, 1),
            // so the texture keeps scrolling along the line.
            this.SetTextureOffset(-Vector2.right * Time.time);
        }
    }

    // クリア
    public void Clear()
    {
        m_Enable = false;
        // Nulling the sample arrays also ends any running SetHomotopy loop at its next frame
        // check.
        m_ActualPtListOld = null;
        m_ActualPtListNew = null;
        m_CtrlPtList = null;
        m_Line.SetVertexCount(0);
    }

    private IEnumerator SetHomotopy(Vector3[] newPtList, float takeSec)
    {
        // ホモトピー座標の設定
        if(m_CtrlPtList == null)
        {
            BattleDebug.LogError("ホモトピーで動かそうとしているのに,古い制御点情報がありません.");
            yield break;
        }
        // Both curves are sampled at the same parameters before m_CtrlPtList is replaced, so
        // sample ii of the old curve pairs with sample ii of the new one.
        m_ActualPtListOld = new Vector3[kApproximatePtNum];
        m_ActualPtListNew = new Vector3[kApproximatePtNum];
        for(int ii = 0; ii < kApproximatePtNum; ii++)
        {
            m_ActualPtListOld[ii] = BattleUtil.GetUnitMoveCurvePoint(ii / (kApproximatePtNum - 1.0f), m_CtrlPtList);
            m_ActualPtListNew[ii] = BattleUtil.GetUnitMoveCurvePoint(ii / (kApproximatePtNum - 1.0f), newPtList);
        }
        m_CtrlPtList = newPtList;

        // ラインの動的移動
        float rate = 0;
        m_Line.SetVertexCount(kApproximatePtNum);
        if (takeSec == kTakeSec_HomotopyOpt)
        {
            // 最適化したホモトピー
            for(;;)
            {
                if(m_ActualPtListOld == null || m_ActualPtListNew == null)
                {
                    yield break;
                }
                // Each frame adds its share of the duration: at 60 fps with 0.2 s, rate grows by
                // about 0.083, reaching 1 after about 12 frames.
                rate += Time.deltaTime / takeSec;
                for(int ii = 0; ii < kApproximatePtNum; ii++)
                {
                    m_Line.SetPosition(ii, Vector3.Lerp(m_ActualPtListOld[ii], m_ActualPtListNew[ii], rate));
                }
                // The yield comes before the exit check, so the frame drawn with rate at or above
                // 1 is still shown before the loop ends.
                yield return null;
                if(1 <= rate)
                {
                    break;
                }
            }
        }
        else
        {
            // 最適化しないホモトピー
            Vector3[] tmpEndPtList = new[] { m_ActualPtListOld[0], m_ActualPtListOld[kApproximatePtNum - 1], m_ActualPtListNew[kApproximatePtNum - 1] };
            Vector3[] tmpEndVector = new[] { tmpEndPtList[1] - tmpEndPtList[0], tmpEndPtList[2] - tmpEndPtList[0] };
            float[] tmpEndVecLength = new[] { tmpEndVector[0].magnitude, tmpEndVector[1].magnitude };
            Vector3[,] tmpPtList = new Vector3[2, kApproximatePtNum];
            Vector3 tmpHtVector = Vector3.zero;
            float tmpHtVecLength = 1;
            float tmpRadian = 0;
            float tmpScaleRate = 1;
            m_CtrlPtList = newPtList;
            // The new curve, taken relative to the old start, is rotated by minus the signed angle
            // between the two chords and scaled by old chord length over new chord length, so its
            // end lands on the old end before blending.
            tmpScaleRate = tmpEndVecLength[0] / tmpEndVecLength[1];
            // Acos gives only the unsigned angle; the sign comes from the XZ cross term tested on
            // the next line.
            tmpRadian = Mathf.Acos(Vector3.Dot(tmpEndVector[0], tmpEndVector[1]) / (tmpEndVecLength[0] * tmpEndVecLength[1]));
            if (tmpEndVector[0].x * tmpEndVector[1].z - tmpEndVector[0].z * tmpEndVector[1].x < 0)
            {
                tmpRadian *= -1;
            }
            for (int ii = 0; ii < kApproximatePtNum; ii++)
            {
                tmpPtList[0, ii] = m_ActualPtListOld[ii] - tmpEndPtList[0];
                tmpPtList[1, ii] = BattleUtil.Rotate(m_ActualPtListNew[ii] - tmpEndPtList[0], -tmpRadian) * tmpScaleRate;
            }
            for (;;)
            {
                if (m_ActualPtListOld == null || m_ActualPtListNew == null)
                {
                    yield break;
                }
                rate += Time.deltaTime / takeSec;
                // Each frame the chord is remeasured from the curve start to the unit's current
                // local position, and the blended shape is turned and scaled onto it so that its
                // end tracks the unit.
                tmpHtVector = m_MoveUnit.unitPosTf.localPosition - tmpEndPtList[0];
                tmpHtVecLength = tmpHtVector.magnitude;
                // The ratio is the current chord over the old chord: a unit halfway along a chord
                // as long as the old one gives 0.5.
                tmpScaleRate = tmpHtVecLength / tmpEndVecLength[0];
                tmpRadian = Mathf.Acos(Vector3.Dot(tmpEndVector[0], tmpHtVector) / (tmpEndVecLength[0] * tmpHtVecLength));
                // Acos yields NaN when the unit sits exactly on the start point or the normalized
                // dot falls outside [-1, 1]; that frame draws nothing, although rate has already
                // advanced.
                if (float.IsNaN(tmpRadian))
                {
                    yield return null;
                    continue;
                }

                if (tmpEndVector[0].x * tmpHtVector.z - tmpEndVector[0].z * tmpHtVector.x < 0)
                {
                    tmpRadian *= -1;
                }
                for (int ii = 0; ii < kApproximatePtNum; ii++)
                {
                    m_Line.SetPosition(ii, BattleUtil.Rotate(Vector3.Lerp(tmpPtList[0, ii], tmpPtList[1, ii], rate), tmpRadian) * tmpScaleRate + tmpEndPtList[0]);
                }
                yield return null;
                if (1 <= rate)
                {
                    break;
                }
            }
        }
    }

    // Lineの制御点を設定する
    public bool SetControllPointList(Vector3[] _ptList, float _homotopySec)
    {
        // A null or empty control point list is rejected and nothing is drawn.
        if (_ptList == null || _ptList.Length == 0)
        {
            UnityEngine.Debug.LogError("_ptList == null || _ptList.Length == 0");
            return false;
        }
        // A morph needs both a positive duration and existing control points; otherwise the new
        // curve is drawn at once.
        if (0 < _homotopySec && m_CtrlPtList != null)
        {   // 旧データが残っていたらホモトピー
            StartCoroutine(SetHomotopy(_ptList, _homotopySec));
            return true;
        }
        else
        {   // なければ即反映
            m_CtrlPtList = _ptList;
            m_ActualPtListNew = new Vector3[kApproximatePtNum];
            m_Line.SetVertexCount(kApproximatePtNum);
            for (int ii = 0; ii < kApproximatePtNum; ii++)
            {
                m_ActualPtListNew[ii] = BattleUtil.GetUnitMoveCurvePoint(ii / (kApproximatePtNum - 1.0f), m_CtrlPtList);
                m_Line.SetPosition(ii, m_ActualPtListNew[ii]);
            }
            m_Enable = true;
            return true;
        }
    }

    // TextureのScaleをセットする
    private void SetTextureScale(Vector2 _scale)
    {
        m_Line.material.SetTextureScale("_MainTex", _scale);
        // Line width falls as the x scale grows: an x scale of 5 gives a width of 1 / 10 = 0.1.
        m_Line.SetWidth(1.0f / (_scale.x + 5), 1.0f / (_scale.x + 5));
    }
    // TextureのOffsetをセットする
    private void SetTextureOffset(Vector2 _offset)
    {
        // Mathf.Repeat wraps x into [0, 1): for example, -2.3 becomes 0.7.
        _offset.x = Mathf.Repeat(_offset.x, 1);
        m_Line.material.SetTextureOffset("_MainTex", _offset);
    }
    // Textureをセットする
    public void SetTexture( Texture _tex )
    {
        m_Line.material.mainTexture = _tex;
    }
}
