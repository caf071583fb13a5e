using System;

/// <summary>
/// お知らせ レスポンス (home/Notice)
/// </summary>
[Serializable]
public class ResponseData_Notice : ResponseData_Base
{
	public int[] info;
}
