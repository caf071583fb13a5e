/*
 * Turns {name} markers in label text into tab placeholders and places an image object over each
 * one. ProcessEmojiText rewrites the text and builds the ordered list of emoji objects. It reuses
 * children named [LabelEmoji] under the parent, instantiates more from a prefab when needed, and
 * deactivates the ones left unused. PositioningObjects must run after the label has wrapped the
 * rewritten text, because it finds each tab in the wrapped lines and pairs the n-th tab with the
 * n-th object.
 */
using UnityEngine;

using System;
using System.Collections.Generic;
using System.Text;

/// <summary>
/// 絵文字を表示するためのNGUI拡張
/// 使い方：
/// 文字列内に{名前}と入力すると、指定のスプライト名 又は 画像へのパス('/'を含むもの)を参照し子オブジェクトを追加します
/// 
/// 特殊文字 記号　 意味
/// { begin 置き換え開始
/// } end   置き換え終了
/// \t      horizontal tab（水平タブ）置き換え後の文字。入力内のタブは空白に変換されます
/// 
/// 例
///文字列："{sprite_test_0}{sprite_test_1}{sprite_test_2}{sprite_test_3}"
/// </summary>
public class DWNGUIEmojiExtention
{
    /// <summary>
    /// Line index and character column of one placeholder tab in the wrapped text.
    /// </summary>
    private class LineIdxAndPosition
    {
        private int m_lineIdx;
        private int m_position;

        public LineIdxAndPosition(int idx, int pos)
        {
            m_lineIdx = idx;
            m_position = pos;
        }

        public int lineIdx
        {
            get { return m_lineIdx;}
        }

        public int position
        {
            get { return m_position;}
        }
    }

    private const string REPLACE_CHAR_START = "{";
    private const string REPLACE_CHAR_END = "}";
    private const string CHILD_OBJECT_NAME = "[LabelEmoji]";
    private const string CHILD_BASE_PREFAB = "Prefabs/Common/CmnEmoji";
    private const char REPLACE_AFTER_CHAR = '\t';

    /// <summary>
    /// Objects used by the latest ProcessEmojiText call, in the order their markers appeared; both
    /// the positioning pass and the cleanup rely on this order.
    /// </summary>
    private readonly List<GameObject> m_EmojiObjects = new List<GameObject>();
    private UnityEngine.Object m_prefabCache = null;

    /// <summary>
    /// 文字列解析初期化
    /// </summary>
    public bool ProcessEmojiText(ref string text, Transform parent)
    {
        m_EmojiObjects.Clear();
        // Existing tabs become spaces first, so the only tabs left in the result are placeholders.
        text = text.Replace(REPLACE_AFTER_CHAR, ' ');
        if (text.Contains(REPLACE_CHAR_START) == false)
        {
            // With no marker, every named child is hidden, because the list was just cleared; the
            // text still keeps its tab-to-space change.
            ErasePastObjects(parent);
            return false;
        }
        LinkedList<GameObject> pooledObjects = GetPooledObjectList(parent);

        StringBuilder retval = new StringBuilder(text.Length);
        int replace_after_index = 0;
        int replace_start_index = text.IndexOf(REPLACE_CHAR_START);
        while (replace_start_index >= 0)
        {
            // An opening brace with no closing brace after it ends the scan, and the rest of the
            // text, brace included, is copied unchanged.
            int replace_end_index = text.IndexOf(REPLACE_CHAR_END, replace_start_index + 1);
            if (replace_end_index < 0)
                break;
            retval.Append(text.Substring(replace_after_index, replace_start_index - replace_after_index));
            retval.Append(REPLACE_AFTER_CHAR);

            // The name is everything between the braces, so "ab{x}c" becomes "ab", a tab, then
            // "c", with one object for x; "{a{b}" yields the name a{b.
            GameObject emoji = InstanceChildObject(parent, text.Substring(replace_start_index + 1, replace_end_index - replace_start_index - 1), pooledObjects);
            m_EmojiObjects.Add(emoji);

            replace_after_index = replace_end_index + 1;
            replace_start_index = text.IndexOf(REPLACE_CHAR_START, replace_end_index + 1);
        }

        retval.Append(text.Substring(replace_after_index));

        text = retval.ToString();

        // Cleanup runs last so the pooled children reused above stay active.
        ErasePastObjects(parent);
        return true;
    }

    /// <summary>
    /// Labelの位置に合わせて、子オブジェクトのポジションを設定
    /// サイズの調整等も行う
    /// </summary>
    public void PositioningObjects(CMNUILabel label, string wrappedText, float compensateY)
    {
        if (m_EmojiObjects.Count <= 0)
            return;

        List<string> lines = CMNNGUIText.CalculatePrintedLines(wrappedText);
        List<LineIdxAndPosition> lineInfos = GetLineInfoList(lines);
        List<Vector2> lineSizes = GetLineSizeList(lines);
        float align = GetStringAlignRate(label);

        Vector2 origin = label.pivotOffset;
        // Emoji side length in pixels, truncated to an integer: font size 20 at scale 1 and
        // density 1 gives 20.
        int size = (int)(label.fontSize * CMNNGUIText.fontScale * CMNNGUIText.pixelDensity);

        int idx = 0;
        foreach (var emoji in m_EmojiObjects)
        {
            LineIdxAndPosition li = lineInfos[idx];
            if (emoji == null) continue;

            // Every widget in the emoji, inactive ones included, is sized to a square of that
            // length and drawn at the label's depth.
            UIWidget[] widgets = emoji.GetComponentsInChildren<UIWidget>(true);
            if (widgets != null)
            {
                foreach(var child in widgets)
                {
                    if (child == null) continue;
                    child.width = size;
                    child.height = size;
                    child.depth = label.depth;
                }
            }

            Vector2 position = CMNNGUIText.CalculatePrintedSize(lines[li.lineIdx].Substring(0, li.position));

            if (label.GetType() != typeof(UILabel))
            {
                position.y = (size * (lines.Count - 1) * 0.5f) - (size * li.lineIdx);
                position.y -= label.height * (origin.y - 0.5f);
            }
            else
            {
                // For plain UILabel the first line sits at 0 and each later line one size lower,
                // then offset by size times the pivot's distance from 0.5.
                position.y = -(size * li.lineIdx);
                position.y -= size * (origin.y - 0.5f);
            }
            // compensateY adds a caller-chosen vertical offset, measured in emoji sizes.
            position.y += size * compensateY;

            position.x -= label.width * origin.x;
            position.x += (label.width - lineSizes[li.lineIdx].x) * align;
            position.x += size * 0.5f;
            emoji.transform.localPosition = new Vector3(position.x, position.y, 0f);
            idx++;
        }
    }

    /// <summary>
    /// 文字列の割り当て比率を取得
    /// </summary>
    private float GetStringAlignRate(CMNUILabel label)
    {
        // Fraction of the unused width placed before a line; alignments other than Left, Center
        // and Right count as left.
        switch (label.alignment)
        {
            case NGUIText.Alignment.Left:
                return 0f;

            case NGUIText.Alignment.Center:
                return 0.5f;

            case NGUIText.Alignment.Right:
                return 1f;
        }
        return 0f;
    }

    /// <summary>
    /// 文章の行数分の文字列幅取得
    /// </summary>
    private List<Vector2> GetLineSizeList(List<string> lines)
    {
        List<Vector2> retval = new List<Vector2>(lines.Count);
        foreach (var line in lines)
        {
            retval.Add(CMNNGUIText.CalculatePrintedSize(line));
        }
        return retval;
    }

    /// <summary>
    /// 置き換え文字より、対象行、位置を割り出す
    /// </summary>
    private List<LineIdxAndPosition> GetLineInfoList(List<string> lines)
    {
        List<LineIdxAndPosition> retval = new List<LineIdxAndPosition>(m_EmojiObjects.Count);

        int lineIdx = 0;
        // Scans every line for every tab in reading order, so this list lines up with the emoji
        // list; a line without tabs adds nothing.
        foreach (var l in lines)
        {
            int pos = 0;
            while(pos >= 0)
            {
                pos = l.IndexOf(REPLACE_AFTER_CHAR, pos);
                if (pos >= 0)
                {
                    retval.Add(new LineIdxAndPosition(lineIdx, pos));
                    pos += 1;
                }
            }
            lineIdx++;
        }
        return retval;
    }

    /// <summary>
    /// 置き換え文字用オブジェクト生成
    /// </summary>
    private GameObject InstanceChildObject(Transform parent, string command, LinkedList<GameObject> poolList)
    {
        if (m_prefabCache == null)
        {
            m_prefabCache = CMNResources.Load(CHILD_BASE_PREFAB);
        }

        GameObject childObject = null;
        // Takes the first pooled child and reactivates it, or instantiates a new one under the
        // parent when the pool is empty.
        if (poolList.First != null)
        {
            childObject = poolList.First.Value;
            childObject.SetActive(true);
            poolList.RemoveFirst();
        }
        else
        {
            childObject = CMNUtil.InstantiatePrefub(m_prefabCache, CHILD_OBJECT_NAME, parent);
        }

        if (childObject != null)
        {
            // The transform is reset because a reused object may keep its pose from an earlier
            // placement.
            childObject.transform.localScale = new Vector3(1f, 1f, 1f);
            childObject.transform.localPosition = Vector3.zero;
            childObject.transform.localRotation = Quaternion.identity;

            UISprite sprite = childObject.GetComponentInChildren<UISprite>();
            DWLoadTexture texture = childObject.GetComponentInChildren<DWLoadTexture>();

            // A name containing '/' is treated as a texture path and shown through the texture
            // component, with the sprite hidden; any other name is a sprite name, and the texture
            // is disabled.
            if (command.IndexOf('/') >= 0)
            {
                if (sprite != null)
                    sprite.enabled = false;
                if (texture != null)
                {
                    texture.Enable();
                    texture.ChangeTexture(command);
                }
            }
            else
            {
                if (sprite != null)
                {
                    sprite.enabled = true;
                    sprite.spriteName = command;
                }
                if (texture != null)
                {
                    texture.Disable();
                }
            }
        }
        return childObject;
    }

    /// <summary>
    /// parent配下のCHILD_OBJECT_NAMEのうち、今回使われていないものを非表示にする
    /// </summary>
    private void ErasePastObjects(Transform parent)
    {
        // Only children with the emoji name are touched; other children of the parent are left as
        // they are.
        foreach (Transform child in parent)
        {
            GameObject gmo = child.gameObject;
            if (gmo.name.Equals(CHILD_OBJECT_NAME) == false)
                continue;

            if (isChildGameObject(gmo) == false)
                gmo.SetActive(false);
        }
    }

    /// <summary>
    /// parent配下のCHILD_OBJECT_NAMEをリストに追加する
    /// </summary>
    private LinkedList<GameObject> GetPooledObjectList(Transform parent)
    {
        LinkedList<GameObject> retval = new LinkedList<GameObject>();

        // Transform enumeration includes inactive children, so objects hidden by earlier calls
        // return to the pool.
        foreach (Transform child in parent)
        {
            GameObject gmo = child.gameObject;
            if (gmo.name.Equals(CHILD_OBJECT_NAME))
            {
                retval.AddLast(gmo);
            }
        }
        return retval;
    }

    /// <summary>
    /// 新しく作成した子オブジェクトかどうか
    /// </summary>
    private bool isChildGameObject(GameObject gmo)
    {
        foreach (var child in m_EmojiObjects)
        {
            if (child == gmo)
                return true;
        }
        return false;
    }
}
