/*
 * Plays a scripted conversation by walking a list of commands in order. The commands show lines in
 * a left or right message window, clear windows, wait, switch BGM or run a screen fade. Awake
 * creates both windows from one prefab, switches the right one to right mode and hides both. Play
 * is a coroutine that yields on each message, wait and fade step: OnClick moves past a shown line,
 * and OnClickButtonSkip sets a flag that ends the commands still waiting. If the script changed
 * the BGM, the track that was playing when Play started is played again at the end.
 */
using System.Collections;
using UnityEngine;
using ElveVia;

/**
 * ストーリー再生
 */
public class StoryManager : CMNBehaviour<StoryManager>
{
    /// <summary>
    /// Command codes are matched against StoryCommandData.command; any other value falls through
    /// Play's switch and does nothing.
    /// </summary>
    public const int COMMAND_TYPE_WINDOW_LEFT = 1;
    public const int COMMAND_TYPE_WINDOW_RIGHT = 2;
    public const int COMMAND_TYPE_WINDOW_CLEAR = 10;
    public const int COMMAND_TYPE_WINDOW_LEFT_CLEAR = 11;
    public const int COMMAND_TYPE_WINDOW_RIGHT_CLEAR = 12;
    public const int COMMAND_TYPE_WAIT = 20;
    public const int COMMAND_TYPE_BGM = 21;
    public const int COMMAND_TYPE_FADE_IN_OUT = 30;
    
    StoryMessageWindow m_ObjWindowLeft = null;
    StoryMessageWindow m_ObjWindowRight = null;
    /// <summary>
    /// The window whose line is in progress. PlayMessage sets it and clears it when the line is
    /// dismissed, so the click handlers only cut short a live line.
    /// </summary>
    StoryMessageWindow m_CurrentWindow = null;
    /// <summary>
    /// Raised only after a line has finished typing and cleared by either click handler;
    /// PlayMessage waits while it is set.
    /// </summary>
    bool m_WaitClickFlag = false;
    /// <summary>
    /// Reset at the start of Play. Once set, it ends the command loop, any running wait command and
    /// the click wait of the current line.
    /// </summary>
    bool m_SkipFlag = false;

    protected override void Awake()
    {
        base.Awake();
        InitMessageWindow();
    }

    protected void Start()
    {
        // Forces unit scale when Start runs, whatever scale the object was created with.
        transform.localScale = Vector3.one;
    }

    public void ReceiveLinkPrefab(LinkPrefab.SendParam param)
    {
        // Fills the first CMNUILabel found under the linked object with text looked up from the
        // SingleMode text table.
        CMNUILabel label = param.gmo.GetComponentInChildren<CMNUILabel>();
        label.SafeText(TextData.GetText("SingleMode", 91200));
    }

    public IEnumerator Play(Cosmicball.TalkStoryData data)
    {
        if (data == null || data.commands == null)
        {
            yield break;
        }
        // Captured before any command runs so that the earlier track can be played again after the
        // story.
        string bgmName = SoundPlayer.BgmName;
        bool setStoryBgm = false;
        m_SkipFlag = false;
        // Hides both windows so a new play does not show lines left over from an earlier one.
        Clear();
        foreach (var commandData in data.commands)
        {
            if (m_SkipFlag)
            {
                break;
            }
            if (commandData == null)
            {
                continue;
            }
            switch (commandData.command)
            {
                case COMMAND_TYPE_WINDOW_LEFT:
                    // Greys the opposite window before the line starts; ShowMessage brightens the
                    // speaking window, so the speaker stands out.
                    m_ObjWindowRight.SetActiveWindowFlag(false);
                    // Does not resume until PlayMessage ends, which needs the line to finish
                    // typing and then a click or skip.
                    yield return StartCoroutine(PlayMessage(m_ObjWindowLeft, commandData));
                    break;
                case COMMAND_TYPE_WINDOW_RIGHT:
                    m_ObjWindowLeft.SetActiveWindowFlag(false);
                    yield return StartCoroutine(PlayMessage(m_ObjWindowRight, commandData));
                    break;
                case COMMAND_TYPE_WINDOW_CLEAR:
                    Clear();
                    break;
                case COMMAND_TYPE_WINDOW_LEFT_CLEAR:
                    ClearLeft();
                    break;
                case COMMAND_TYPE_WINDOW_RIGHT_CLEAR:
                    ClearRight();
                    break;
                case COMMAND_TYPE_WAIT:
                    yield return StartCoroutine(WaitCommand(commandData));
                    break;
                case COMMAND_TYPE_BGM:
                    setStoryBgm = true;
                    // param1 holds the track name; setStoryBgm records that the story replaced the
                    // music.
                    BGMPlayer.Play(commandData.param1, true, 1, 1, 1);
                    break;
                case COMMAND_TYPE_FADE_IN_OUT:
                    yield return StartCoroutine(FadeInOut());
                    break;
            }
        }
        // Runs after the loop even when it was left through a skip. The old track is restored only
        // if a BGM command ran and something was playing before; with no BGM command the music is
        // left alone.
        if (setStoryBgm && bgmName != string.Empty)
        {
            BGMPlayer.Play(bgmName, true, 1, 1, 1);
        }
    }

    /// <summary>
    /// Completes the current line's typing and clears its click wait; the skip flag then makes Play
    /// leave its loop before the next command.
    /// </summary>
    public void OnClickButtonSkip()
    {
        if (m_CurrentWindow != null)
        {
            m_CurrentWindow.Skip();
        }
        m_SkipFlag = true;
        m_WaitClickFlag = false;
    }

    /// <summary>
    /// A tap while text is still typing shows the whole line; the click flag is only raised after
    /// typing ends, so the next tap is the one that moves on.
    /// </summary>
    public void OnClick()
    {
        if (m_CurrentWindow != null)
        {
            m_CurrentWindow.Skip();
        }
        m_WaitClickFlag = false;
    }

    private IEnumerator FadeInOut()
    {
        // Expects the current scene to be an AppScene. It fades one way, waits 0.7 s, fades back
        // and waits 0.7 s, so the step takes about 1.4 s and does not check the skip flag.
        var scene = SceneBase.Instance as AppScene;
        scene.FadeStart(true);
        yield return new WaitForSeconds(0.7f);
        scene.FadeStart(false);
        yield return new WaitForSeconds(0.7f);
    }

    private IEnumerator PlayMessage(StoryMessageWindow window, Cosmicball.StoryCommandData command)
    {
        // Recorded before the null check, so a missing window leaves no stale target for the click
        // handlers.
        m_CurrentWindow = window;
        if (window == null)
        {
            yield break;
        }
        window.gameObject.SafeActive(true);
        yield return StartCoroutine(window.ShowMessage(command.param1, command.param2, command.text));
        // Raised only after typing ends, so the finished line stays on screen until a click or
        // skip.
        m_WaitClickFlag = true;
        while (m_WaitClickFlag && !m_SkipFlag)
        {
            yield return null;
        }
        window.DisableTapNext();
        m_CurrentWindow = null;
    }

    private IEnumerator WaitCommand(Cosmicball.StoryCommandData command)
    {
        // Seconds come from param1; GetFloatParam gives 0.1 when the text does not parse.
        float waitSec = GetFloatParam(command.param1);
        // timeSinceLevelLoad is scaled scene time, so a change to Time.timeScale changes how long
        // the wait lasts in real time.
        float start = Time.timeSinceLevelLoad;
        while (!m_SkipFlag && Time.timeSinceLevelLoad - start < waitSec)
        {
            yield return null;
        }
    }

    /// <summary>
    /// float.Parse reads the current culture's number format; "2.5" gives 2.5, while null, an empty
    /// string or "abc" throw and leave the default 0.1.
    /// </summary>
    private float GetFloatParam(string str)
    {
        float f = 0.1f;
        try
        {
            f = float.Parse(str);
        }
        catch (System.Exception )
        {
            
        }
        return f;
    }

    private void InitMessageWindow()
    {
        // Both windows are copies of this one prefab. The left keeps the prefab layout and the
        // right is switched with SetRightMode.
        string path = "Prefabs/Common/Story/StoryMesWindow";
        var go = CMNResources.Load(path, null) as GameObject;
        var left = Instantiate(go) as GameObject;
        var right = Instantiate(go) as GameObject;
        left.name = "windowLeft";
        right.name = "windowRight";
        left.transform.parent = transform;
        right.transform.parent = transform;

        m_ObjWindowLeft = left.GetComponent<StoryMessageWindow>();
        m_ObjWindowRight = right.GetComponent<StoryMessageWindow>();
        m_ObjWindowRight.SetRightMode();
        Clear();
    }

    public void Clear()
    {
        ClearLeft();
        ClearRight();
    }

    private void ClearLeft()
    {
        if (m_ObjWindowLeft != null)
        {
            // The left window is parked 100 units above this object's origin and the right one 100
            // below and 150 to the left, each hidden until a message shows it again.
            m_ObjWindowLeft.transform.localPosition = Vector3.up * 100f;
            m_ObjWindowLeft.gameObject.SafeActive(false);
        }
    }

    private void ClearRight()
    {
        if (m_ObjWindowRight != null)
        {
            m_ObjWindowRight.transform.localPosition = Vector3.down * 100f + Vector3.left * 150f;
            m_ObjWindowRight.gameObject.SafeActive(false);

        }
    }
}
