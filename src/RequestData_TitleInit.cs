using System;

/// <summary>
/// タイトル初期化 リクエスト (title/Init, filelist/Android, filelist/iPhone)
/// </summary>
[Serializable]
public class RequestData_TitleInit : RequestData_Base
{
	public uint user_id;
	public bool full_download;
}
