/*
 * Loads a JSON text asset of dummy skill target records from Resources and converts one record
 * into a BattleSpecialSkillTargetData. Load must run first. The static accessors then read the
 * data held by Instance, under keys such as "SkillTarget5" for id 5. GetData returns null when
 * nothing is loaded or the field is absent.
 */
using UnityEngine;

using LitJson;

using ElveVia;
using ElveVia.Extension;

using Cosmicball;

public class SkillTargetDummyData : CMNBehaviour<SkillTargetDummyData>
{
	protected JsonData data = null;

	protected string m_Path = string.Empty;
	protected string m_FileName = string.Empty;

	//--------------------------------------------------------------------------------------------------------------
	// プロパティ
	//--------------------------------------------------------------------------------------------------------------
	public bool IsLoad
	{
		get{ return data != null; }
	}

	//--------------------------------------------------------------------------------------------------------------
	// メソッド
	//--------------------------------------------------------------------------------------------------------------
	public void Load()
	{
		Load( "Text/Dummy/", "SkillTargetDummyText" );
	}

	public void Load( string path, string fileName )
	{
		m_Path = path;
		m_FileName = fileName;

		// Reads the asset only while nothing is loaded, so repeated Load calls do not reparse it.
		if( data == null ){
			// ファイルを読み込み
			TextAsset file = Resources.Load( path + fileName, typeof( TextAsset ) ) as TextAsset;
			if( file != null ){
				Instance.data = JsonMapper.ToObject( file.text );
			}
		}
	}
	
	public static JsonData GetData()
	{
		return Instance.data;
	}

	public static JsonData GetData(int id, string param)
	{
		JsonData ret = null;

		if( Instance.data != null ){
			string key = "SkillTarget" + id;
			if( Instance.data[key].Contains( param ) ){
				ret = Instance.data[key][param];
			}
		}

		return ret;
	}

	//レコード件数を取得
	public static int GetCount()
	{
		JsonData data = null;
		
		if (	Instance.data != null &&
				Instance.data[ "head" ].Contains("count") ){
			data = Instance.data[ "head" ][ "count" ];
		}
		return data.GetInt();
	}

	// [スキルターゲットデータ]
	public static BattleSpecialSkillTargetData ConvertData( int id )
	{
		BattleSpecialSkillTargetData ret = new BattleSpecialSkillTargetData();
		
		// The target record is flat: all six fields are read directly, and there is no count or
		// array to expand.
		ret.target_id = GetData(id, "target_id").GetInt();
		ret.target_type = GetData(id, "target_type").GetInt();
		ret.param1 = GetData(id, "param1").GetInt();
		ret.param2 = GetData(id, "param2").GetInt();
		ret.param3 = GetData(id, "param3").GetInt();
		ret.param4 = GetData(id, "param4").GetInt();
		
		return ret;
	}
}
