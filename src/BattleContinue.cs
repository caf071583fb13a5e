/*
 * Runs the continue prompt. It asks a plain continue question when the player's money covers the
 * continue price and a purchase question otherwise, and it shows each question in one reused
 * yes/no dialog. Each Question coroutine waits for Answer to store the choice and for the dialog
 * to finish closing. It then either acts on the answer or starts the paired confirm or ask
 * question, so leaving takes a no on the ask and a yes on the confirm.
 */
using ElveVia;
using System.Collections;
using UnityEngine;

public class BattleContinue : CMNBehaviour
{
	private enum WindowType
	{
		CONTINUE_ASK,		// 「ポイントありません。 続けますか？」
		CONTINUE_CONFIRM,	// 「続きを行わずに終了しますが良いですか？」
		PURCHASE_ASK,		// 「ポイントありません。 課金して続けますか？」
		PURCHASE_CONFIRM,	// 「課金を行わずに終了しますが良いですか？」
	}
	
	private Transform	m_Tf;
	private AppDialog	m_Dialog;
	/// <summary>
	/// This is -1 while a question waits for an answer and otherwise holds the last answer, 1 for
	/// yes and 0 for no. It starts at 0, so the first question passes the guard in Question.
	/// </summary>
	private int			m_Result;

	/// <summary>
	/// 指定WindowTypeのテキストを取得する
	/// </summary>
	private string[] GetWindowTexts( WindowType type )
	{
		// This text is appended after each formatted amount line.
		string backgroundColor	= TextData.GetText( "Param", 300005 );
		// The slots are the title, the body and a third text that stays empty here. An unknown
		// type logs an error and leaves all three slots null.
		string[] windowTexts	= new string[ 3 ];

		switch( type )
		{
		case WindowType.CONTINUE_ASK:
			windowTexts[ 0 ]	= TextData.GetText( "Battle", 24300 );
			windowTexts[ 1 ]	= CMNUtil.StrFormat( TextData.GetText( "Battle", 24301 ), new string[] { BattleData.continuePrice.ToString() } ) + backgroundColor;
			windowTexts[ 1 ]	+= "\n\n";
			windowTexts[ 1 ]	+= CMNUtil.StrFormat( TextData.GetText( "Battle", 24302 ), new string[] { Cosmicball.RuntimeData.RealMoney.ToString() } ) + backgroundColor;
			windowTexts[ 2 ]	= string.Empty;
			break;
		case WindowType.CONTINUE_CONFIRM:
		case WindowType.PURCHASE_CONFIRM:
			windowTexts[ 0 ]	= TextData.GetText( "Battle", 24303 );
			windowTexts[ 1 ]	= TextData.GetText( "Battle", 24304 );
			windowTexts[ 2 ]	= string.Empty;
			break;
		case WindowType.PURCHASE_ASK:
			windowTexts[ 0 ]	= TextData.GetText( "Battle", 24300 );
			windowTexts[ 1 ]	= TextData.GetText( "Battle", 24305 );
			windowTexts[ 1 ]	+= "\n\n";
			windowTexts[ 1 ]	+= CMNUtil.StrFormat( TextData.GetText( "Battle", 24301 ), new string[] { BattleData.continuePrice.ToString() } ) + backgroundColor;
			windowTexts[ 1 ]	+= "\n\n";
			windowTexts[ 1 ]	+= CMNUtil.StrFormat( TextData.GetText( "Battle", 24302 ), new string[] { Cosmicball.RuntimeData.RealMoney.ToString() } ) + backgroundColor;
			windowTexts[ 2 ]	= string.Empty;
			break;
		default:
			BattleDebug.LogError( "Invalit type: " + type );
			break;
		}

		return windowTexts;
	}

	/// <summary>
	/// コンティニュー確認ウィンドウを開く
	/// </summary>
	public void StartContinueProccess()
	{
		if( m_Tf == null )
		{
			m_Tf = this.transform;
		}

		// Equal amounts count as enough: a price of 300 with 300 in hand opens the continue
		// question, while 299 in hand opens the purchase question.
		if( BattleData.continuePrice <= Cosmicball.RuntimeData.RealMoney )
		{
			StartCoroutine( Question( WindowType.CONTINUE_ASK ) );
		}
		else
		{
			StartCoroutine( Question( WindowType.PURCHASE_ASK ) );
		}
	}

	/// <summary>
	/// 質問を行う
	/// </summary>
	private IEnumerator Question( WindowType _type )
	{
		// If a question is already waiting, this call gives up after one frame. Follow-up
		// questions get through because they are started while m_Result still holds 0 or 1.
		if( m_Result == -1 )
		{
			yield return null;	// 関数を呼ぶ順番のせいで、前のCoroutineが抜ける前に入り込んでしまうため。
			yield break;
		}

		m_Result = -1;

		if( m_Dialog == null )
		{
			// The dialog is created once, parented to this object's transform, and reused for
			// every later question.
			m_Dialog					= AppDialog.CreateDialog( AppDialog.EDialogSize.eL, AppDialog.EDialogType.eYesNo, "continue_question_window", m_Tf );
			m_Dialog.ButtonFunction		= Answer;
		}

		var windowTexts = GetWindowTexts( _type );
		m_Dialog.SetData( windowTexts[ 0 ], windowTexts[ 1 ], windowTexts[ 2 ],
							null );
		m_Dialog.Open();

		// The loop waits until an answer is stored and the dialog reports that it is neither open
		// nor closing, so the next question never opens over a closing dialog.
		while( m_Result == -1 || m_Dialog.IsOpen || m_Dialog.IsClosing )
		{
			yield return null;
		}

		switch( _type )
		{
		case WindowType.CONTINUE_ASK:
			if( m_Result == 1 )
			{
				BattleManager.RequestBattleContinue();
			}
			else
			{
				StartCoroutine( Question( WindowType.CONTINUE_CONFIRM ) );
			}
			yield break;

		case WindowType.CONTINUE_CONFIRM:
			if( m_Result == 1 )
			{
				BattlePhase.ChangePhase( BattlePhase.Type.GO_TO_RESULT );
			}
			else
			{
				StartCoroutine( Question( WindowType.CONTINUE_ASK ) );
			}
			yield break;

		case WindowType.PURCHASE_ASK:
			if( m_Result == 1 )
			{
				BattleManager.CreateAgeDialog();
			}
			else
			{
				StartCoroutine( Question( WindowType.PURCHASE_CONFIRM ) );
			}
			yield break;

		case WindowType.PURCHASE_CONFIRM:
			if( m_Result == 1 )
			{
				BattlePhase.ChangePhase( BattlePhase.Type.GO_TO_RESULT );
			}
			else
			{
				StartCoroutine( Question( WindowType.PURCHASE_ASK ) );
			}
			yield break;

		default:
			BattleDebug.LogError( "Invalid result: " + m_Result );
			yield break;
		}
	}

	/// <summary>
	/// ウィンドウに対する答え
	/// </summary>
	/// <param name="result">1(yes)か0(no)</param>
	private void Answer( int result )
	{
		if( result != 1 && result != 0 )
		{
			BattleDebug.LogError( "Invalid result: " + result );
			return;
		}

		m_Result = result;
		m_Dialog.Close( false );
	}
}
