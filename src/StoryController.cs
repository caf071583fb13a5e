/*
 * Plays talk stories inside a window through a StoryManager loaded as a child in Awake. Given a
 * TalkStoryData, it plays it and then opens the next menu. Given a StageData, it requests the
 * stage's stories from the server, plays the returned story, fades, plays the result story, and
 * then goes back in the scene history.
 */
using System.Collections;

using UnityEngine;

using ElveVia;

using Cosmicball;

/**
 * 物語表示コントローラー
 */
public class StoryController : AppWindowBase
{
	// 物語表示
	private StoryManager m_StoryManager;

	public override void Awake()
	{
		// 親のAwake呼び出し
		base.Awake();
		
		// 物語表示マネージャー
		m_StoryManager = CMNBehaviour<StoryManager>.LoadInstance( "StoryManager", "Prefabs/Common/Story/StoryManager", transform );
	}

	public void SetData( StageData stage )
	{
		// 情報設定
		SettingWidget( string.Empty, string.Empty );

		// 物語のリクエストを送る
		RequestGetStory( stage );
	}

	public void SetData( TalkStoryData story )
	{
		// 情報設定
		SettingWidget( string.Empty, string.Empty );

		// 物語再生
		StartCoroutine( PlayStory( story ) );
	}

	private IEnumerator Backtory( TalkStoryData playStory, TalkStoryData resultStory )
	{
		// Both stories run in sequence, and each waits for the previous Play coroutine to finish.
		var scene = ( ElveVia.SceneBase.Instance as AppScene );

		if( m_StoryManager != null )
		{
			// 物語スキップ無しで
			yield return StartCoroutine( m_StoryManager.Play( playStory ) );

			// The clear happens between the two 0.7-second waits on either side of the fade, so
			// the first story is removed while hidden.
			scene.FadeStart( true );

			yield return new WaitForSeconds( 0.7f );

			m_StoryManager.Clear();

			scene.FadeStart( false );

			yield return new WaitForSeconds( 0.7f );

			// 結果
			yield return StartCoroutine( m_StoryManager.Play( resultStory ) );

			m_StoryManager.Clear();
		}

		// Reached even without a StoryManager, so the screen still returns to the previous history
		// entry.
		scene.ChangeBackHistory( true );
	}


	private IEnumerator PlayStory( TalkStoryData data )
	{
		if( m_StoryManager != null )
		{
			// 物語スキップ無しで
			yield return StartCoroutine( m_StoryManager.Play( data ) );
		}

		//次のメニューへ移行
		ToNext();
	}

	private void ToNext()
	{
		var scene = ( ElveVia.SceneBase.Instance as SingleModeScene );
		scene.OpenMenuAnimWait( 5, true, true );
	}

	/**
	 * 物語のリクエスト
	 */
	private void RequestGetStory( StageData stage )
	{
		// Input stays locked until ResponseGetStory runs, which unlocks it before any error check,
		// so every response path releases it.
		SceneBase.Instance.LockInput();

		RequestData_SingleModeStory msgpack = new RequestData_SingleModeStory();
		msgpack.stageID = stage.stage_id;
		msgpack.storyID = stage.story_id;
		
		HttpRequestManager.Request( HttpRequestDefine.SINGLEMODE_GET_STORY, msgpack, ResponseGetStory );
	}

	/**
	 * 物語のレスポンス
	 */
	private void ResponseGetStory( HttpMsgPackRequest response )
	{
		SceneBase.Instance.UnLockInput();

		// エラー
		if( !response.isSuccess )
		{
			return;
		}

		ResponseData_SingleModeStory msgpack = response.GetResponseData<ResponseData_SingleModeStory>();

		// エラー
		if( msgpack == null )
		{
			return;
		}

		StartCoroutine( Backtory( msgpack.playStory, msgpack.resultStory ) );

	}
}
