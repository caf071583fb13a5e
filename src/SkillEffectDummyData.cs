/*
 * Loads a JSON text asset of dummy skill effect records from Resources and converts one record
 * into a BattleSpecialSkillEffectData. Load must run first. After that, the static accessors read
 * the data held by Instance, under keys such as "SkillEffect3" for id 3. GetData returns null when
 * nothing is loaded or the field is absent. ConvertData expands the record's flat numbered keys
 * into an array of play entries.
 */
using UnityEngine;

using LitJson;

using ElveVia;
using ElveVia.Extension;

using Cosmicball;

public class SkillEffectDummyData : CMNBehaviour<SkillEffectDummyData>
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
		Load( "Text/Dummy/", "SkillEffectDummyText" );
	}

	public void Load( string path, string fileName )
	{
		m_Path = path;
		m_FileName = fileName;

		// Reads the asset only while nothing is loaded; a later Load call with another file keeps
		// the first data.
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
			string key = "SkillEffect" + id;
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

	// [スキル演出データ]
	public static BattleSpecialSkillEffectData ConvertData( int id )
	{
		BattleSpecialSkillEffectData ret = new BattleSpecialSkillEffectData();
		
		ret.effect_id = GetData(id, "effect_id").GetInt();
		// The count field says how many play entries the record holds. Keys are zero-based, so a
		// count of 2 reads effect_timing_0 and resource_0, then effect_timing_1 and resource_1.
		// With a count of 0 or less, effect_data is not assigned here.
		int count = GetData(id, "count").GetInt();
		if( count > 0 ){
			ret.effect_data = new BattleSpecialSkillEffectData.BattleSkillEffectPlayData[count];
			for( int i=0; i<count; ++i ){
				BattleSpecialSkillEffectData.BattleSkillEffectPlayData playData = new BattleSpecialSkillEffectData.BattleSkillEffectPlayData();
				playData.effect_timing = GetData( id, "effect_timing_" + i ).GetInt();
				playData.resource = GetData( id, "resource_" + i ).GetString();
				ret.effect_data[i] = playData;
			}
		}
		
		return ret;
	}
}
