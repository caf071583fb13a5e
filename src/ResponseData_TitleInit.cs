using System;

/// <summary>
/// タイトル初期化 レスポンス (title/Init, filelist/Android, filelist/iPhone): fileList はファイル一覧のJSON
/// </summary>
[Serializable]
public class ResponseData_TitleInit : ResponseData_Base
{
	public string res_url;
	public bool first_login;
	public string club_id;
	public string maintenance_text;
	public string fileList;
}
