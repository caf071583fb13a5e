/*
 * Loads a JSON text asset of dummy skill records from Resources and converts one record into a
 * SkillData. Load must run first. The static accessors then read the JSON held by Instance.
 * GetData builds the record key from the prefix and the id, so id 7 looks up "Skill7". It returns
 * null when nothing is loaded or when the record lacks the field. ConvertData reads each SkillData
 * field from that record by name.
 */
using UnityEngine;

using LitJson;

using ElveVia;
using ElveVia.Extension;

using Cosmicball;

public class SkillDummyData : CMNBehaviour<SkillDummyData>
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
		Load( "Text/Dummy/", "SkillDummyText" );
	}

	public void Load( string path, string fileName )
	{
		m_Path = path;
		m_FileName = fileName;

		// Reads the asset only while nothing is loaded, so a second Load with another path keeps
		// the first data. The path and file name are still recorded even when the read is skipped.
		if( data == null ){
			// ファイルを読み込み
			TextAsset file = Resources.Load( path + fileName, typeof( TextAsset ) ) as TextAsset;
			// If the resource is missing, data stays null and IsLoad stays false.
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
			string key = "Skill" + id;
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
		
		// The record count sits in a separate "head" record, apart from the numbered records.
		if (	Instance.data != null &&
				Instance.data[ "head" ].Contains("count") ){
			data = Instance.data[ "head" ][ "count" ];
		}
		return data.GetInt();
	}

	// [スキルデータ]
	public static Cosmicball.SkillData ConvertData( int id )
	{
		Cosmicball.SkillData ret = new Cosmicball.SkillData();

		ret.skill_id = GetData(id, "skill_id").GetInt();
		ret.skill_type = GetData(id, "skill_type").GetInt();
		ret.cost = GetData(id, "cost").GetInt();
		ret.activate_timing = GetData(id, "activate_timing").GetInt();
		ret.condition_id = GetData(id, "condition_id").GetInt();
		ret.condition_param_id = GetData(id, "condition_param_id").GetInt();
		ret.target_id = GetData(id, "target_id").GetInt();
		ret.effect_id = GetData(id, "effect_id").GetInt();
		ret.cut_in_type = GetData(id, "cut_in_type").GetInt();
		ret.special_power = GetData(id, "special_power").GetInt();
		ret.name = GetData(id, "name").GetString();
		ret.description = GetData(id, "description").GetString();
		ret.motion_resource = GetData(id, "motion_resource").GetString();

		return ret;
	}
}
