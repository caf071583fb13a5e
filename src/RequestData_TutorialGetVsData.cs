using System;

/// <summary>
/// チュートリアル 対戦データ取得 リクエスト
/// </summary>
[Serializable]
public class RequestData_TutorialGetVsData : RequestData_Base
{
}
