/*
 * Draws an in-game debug panel with Unity's immediate-mode GUI, scaled to UIRoot units. Each pass
 * shows FPS, memory, profile, user and app info, then a mode section: none in Normal, console log
 * and maintenance buttons in Detail, m_EventDrawCustom subscribers in Custom. The tutorial-clear
 * button sends a server request and, after a successful response, becomes a quit button.
 */
using UnityEngine;

public class AppDebugDisp : CMNDebugDisp
{
    public enum EDisplayMode
    {
        Normal = 1,
        Detail,
        Custom
    }

    /// <summary>
    /// Called with the new mode on each button-driven change, but not by ResetMode.
    /// </summary>
    public System.Action<EDisplayMode> m_ChangeModeFunction;

    private EDisplayMode m_DisplayMode = EDisplayMode.Normal;

    /// <summary>
    /// Set only by a successful tutorial response; it switches DrawApplication to its quit prompt.
    /// </summary>
    private bool m_TutorialClearSend = false;


	public event System.Action m_EventDrawCustom;

	private void OnGUI() 
	{
		
		UIRoot uiRoot = ElveVia.SceneBase.Instance.m_UIRoot;

		// Scale 1/pixelSizeAdjustment puts the layout in UIRoot units: an adjustment of 2 gives a
		// scale of 0.5, so the 1130-wide rows take 565 pixels.
		float uiRoot_r = 1.0f / uiRoot.pixelSizeAdjustment;
		Vector3 uiRoot_s = new Vector3( uiRoot_r, uiRoot_r, uiRoot_r );
		GUI.matrix = Matrix4x4.TRS( Vector3.zero, Quaternion.identity, uiRoot_s );
				
		// This is the skin's shared style, so the size lasts until it is set to 28 at the end.
		GUIStyle buttonStyle = GUI.skin.button;
		buttonStyle.fontSize = 40;

        if (!DrawConsoleWindow())
        {
            // The height is the screen height in UIRoot units, so the scaled area fills the
            // screen: 1080 pixels at adjustment 2 is 2160 units.
            GUILayout.BeginArea(new Rect(0, 0, uiRoot.minimumWidth, Screen.height * uiRoot.pixelSizeAdjustment));

            GUILayout.BeginHorizontal(GUILayout.Width(1130));
            GUIStyle htmlBoxStyle = GUI.skin.box;

            htmlBoxStyle.fontSize = 40;

            DrawFPS(htmlBoxStyle);

            DrawMemory(htmlBoxStyle);

            // Each press advances one step: Normal to Detail, Detail to Custom, Custom to Normal.
            switch (m_DisplayMode)
            {
                case EDisplayMode.Normal:
                    if (GUILayout.Button("Detail", buttonStyle, GUILayout.Height(60)))
                    {
                        ChangeMode(EDisplayMode.Detail);
                    }
                    break;
                case EDisplayMode.Detail:
                    if (GUILayout.Button("Normal", buttonStyle, GUILayout.Height(60)))
                    {
                        ChangeMode(EDisplayMode.Custom);
                    }
                    break;
                case EDisplayMode.Custom:
                    if (GUILayout.Button("Custom", buttonStyle, GUILayout.Height(60)))
                    {
                        ChangeMode(EDisplayMode.Normal);
                    }
                    break;
            }


			GUILayout.EndHorizontal ();
			DrawProfile(buttonStyle);

			GUILayout.BeginHorizontal(GUILayout.Width(1130));
			DrawUserInfo(buttonStyle);

			DrawAppInfo(buttonStyle);
			GUILayout.EndHorizontal ();

			if (m_DisplayMode != EDisplayMode.Normal)
			{

				if (m_DisplayMode == EDisplayMode.Detail)
				{
					GUILayout.BeginHorizontal(GUILayout.Width(1130));
					GUILayout.BeginVertical();
					DrawConsoleLog(buttonStyle);

					GUILayout.EndVertical();

					GUILayout.BeginVertical();

					DrawApplication(buttonStyle);
					GUILayout.EndVertical();
					GUILayout.EndHorizontal();
				}
				else
				{
					if (m_EventDrawCustom!=null)
						m_EventDrawCustom();
				}

				htmlBoxStyle.fontSize = 28;
			}

			GUILayout.EndArea();
		}

		buttonStyle.fontSize = 28;

		// GUI.matrix is global, so it is reset here to avoid scaling other GUI drawing.
		GUI.matrix = Matrix4x4.TRS( Vector3.zero, Quaternion.identity, Vector3.one);
	}

	/// <summary>
	/// Sets the mode and passes it to m_ChangeModeFunction if one is assigned; the next OnGUI pass
	/// draws with the new mode.
	/// </summary>
	private void ChangeMode(EDisplayMode mode)
	{
		m_DisplayMode = mode;
		if(m_ChangeModeFunction != null)
		{
			m_ChangeModeFunction(m_DisplayMode);
		}
	}

	public void ResetMode()
	{
		m_DisplayMode = EDisplayMode.Normal;
	}

    public override void Disable()
    {
        // Returns to Normal so the panel reopens in Normal mode.
        ResetMode();

        gameObject.SetActive(false);
    }

	/// <summary>
	/// ユーザー情報描画
	/// </summary>
	protected virtual void DrawUserInfo(GUIStyle style)
	{
        // A copy, so left alignment does not change the caller's style.
        GUIStyle htmlStyle = new GUIStyle(style);
        htmlStyle.alignment = TextAnchor.MiddleLeft;

        string userId = Cosmicball.RuntimeData.UserId > 0 ? Cosmicball.RuntimeData.UserId.ToString() : "---";
        GUILayout.Label(string.Format("UserID:{0}", userId), htmlStyle);
    }

	/// <summary>
	/// アプリケーション情報描画
	/// </summary>
	protected virtual void DrawAppInfo(GUIStyle style)
	{
	}

	/// <summary>
	/// アプリケーション機能描画
	/// </summary>
	protected void DrawApplication(GUIStyle style)
	{
        if (GUILayout.Button("Clear ConsoleLog", style))
        {
            ClearConsoleLog();
        }

        if (GUILayout.Button("Clear Cache", style))
        {
            ClearCache();
        }

        if (GUILayout.Button("Clear SaveData", style))
        {
            ClearSaveData();
        }

        if (GUILayout.Button("Quit Application", style))
        {
            QuitApplication();
        }

        // After a successful request, the TutorialClear button is replaced by one that quits.
        if (m_TutorialClearSend == false)
        {
            if (GUILayout.Button("TutorialClear", style))
            {
                TutorialClear();
            }
        }
        else
        {
            if (GUILayout.Button("Tutorial状況をサーバーに送りました。\nアプリ終了します。", style))
            {
                QuitApplication();
            }
        }
    }

	/// <summary>
	/// ポップアップウインドウの数をテキストで描画する
	/// </summary>
	protected void DrawPopupCount()
	{
		string str = "PopupCount=" + WindowBase.GetPopupCountNum().ToString ();

		GUILayout.Label( str );
	}

    private void TutorialClear()
    {
        int itemId = 10;

        RequestData_TutorialSetProgress request = new RequestData_TutorialSetProgress(itemId);

        HttpRequestManager.Request(HttpRequestDefine.TUTORIAL_SET_PROGRESS, request, this.ResponseTutorialSetProgress);
    }

    private void ResponseTutorialSetProgress(HttpMsgPackRequest response)
    {
        // On failure the flag stays false, which keeps the TutorialClear button for a retry.
        if (response.isSuccess == false)
        {
            return;
        }

        m_TutorialClearSend = true;
    }

}
