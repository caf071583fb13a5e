/*
 * Loads a JSON text asset of dummy skill parameter records from Resources and converts one record
 * into a SkillParamData. Load must run first. The static accessors then read the data held by
 * Instance, under keys such as "SkillParam12" for id 12. GetData returns null when nothing is
 * loaded or the field is absent. ConvertData rebuilds the ParamData array from flat keys numbered
 * by entry.
 */
using UnityEngine;

using LitJson;

using ElveVia;
using ElveVia.Extension;

using Cosmicball;

public class SkillParamDummyData : CMNBehaviour<SkillParamDummyData>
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
		Load( "Text/Dummy/", "SkillParamDummyText" );
	}

	public void Load( string path, string fileName )
	{
		m_Path = path;
		m_FileName = fileName;

		// Reads the asset only while nothing is loaded; the path fields are updated either way.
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
			string key = "SkillParam" + id;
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

	// [スキルパラメータデータ]
	public static Cosmicball.SkillParamData ConvertData( int id )
	{
		Cosmicball.SkillParamData ret = new Cosmicball.SkillParamData();
		
		ret.param_id = GetData(id, "param_id").GetInt();
		// The keys are zero-based, so a count of 2 reads param_type_0 to param4_0 and then
		// param_type_1 to param4_1. Each ParamData keeps the constructor's -1 for unitClogsNo and
		// skillIndex, because no key sets them here. With a count of 0 or less, param_data is not
		// assigned.
		int count = GetData(id, "count").GetInt();
		if( count > 0 ){
			ret.param_data = new Cosmicball.ParamData[count];
			for( int i=0; i<count; ++i ){
				Cosmicball.ParamData paramData = new Cosmicball.ParamData();
				paramData.param_type = GetData( id, "param_type_" + i ).GetInt();
				paramData.param1 = GetData( id, "param1_" + i ).GetInt();
				paramData.param2 = GetData( id, "param2_" + i ).GetInt();
				paramData.param3 = GetData( id, "param3_" + i ).GetInt();
				paramData.param4 = GetData( id, "param4_" + i ).GetInt();
				ret.param_data[i] = paramData;
			}
		}
		
		return ret;
	}
}
