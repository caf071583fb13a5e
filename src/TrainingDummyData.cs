/*
 * Loads a JSON text asset of dummy training records from Resources and converts one record into a
 * TrainingData. Load must run first. The static accessors then read the data held by Instance,
 * under keys such as "Training4" for id 4. GetData returns null when nothing is loaded or the
 * field is absent. ConvertData copies each scalar field by name, then builds the ability name
 * array from numbered keys.
 */
using UnityEngine;

using LitJson;

using ElveVia;
using ElveVia.Extension;

using Cosmicball;

public class TrainingDummyData : CMNBehaviour<TrainingDummyData>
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
		Load( "Text/Dummy/", "TrainingDummyText" );
	}

	public void Load( string path, string fileName )
	{
		m_Path = path;
		m_FileName = fileName;

		// Reads the asset only while nothing is loaded; a second Load with another file keeps the
		// first data.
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
			string key = "Training" + id;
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

	// [修練データ]
	public static Cosmicball.TrainingData ConvertData( int id )
	{
		Cosmicball.TrainingData ret = new Cosmicball.TrainingData();

		ret.training_id = GetData(id, "training_id").GetInt();
		ret.order_no = GetData(id, "order_no").GetInt();
		ret.name = GetData(id, "name").GetString();
		ret.short_name = GetData(id, "short_name").GetString();
		ret.description = GetData(id, "description").GetString();
		ret.cost_type = GetData(id, "cost_type").GetInt();
		ret.cost = GetData(id, "cost").GetInt();
		ret.time = GetData(id, "time").GetString();
		ret.second = GetData(id, "second").GetInt();
		ret.valid_to = GetData(id, "valid_to").GetInt();
		ret.get_money = GetData(id, "get_money").GetInt();
		ret.type = GetData(id, "type").GetInt();
		ret.resource = GetData(id, "resource").GetString();
		// isNew is the one field in this record read as a boolean rather than an int or a string.
		ret.isNew = GetData(id, "isNew").GetBoolean();
		ret.team_id = GetData(id, "team_id").GetInt();
		// complete_sec is filled from the "complete_sec" key.
		ret.complete_sec = GetData(id, "complete_sec").GetInt();
		// The ability keys are one-based, unlike the zero-based keys in the effect and parameter
		// loaders. An ability_count of 2 reads ability_name1 and ability_name2. With 0 or less,
		// abilityArray is not assigned here.
		int abilityNum = GetData(id, "ability_count").GetInt();

		if(abilityNum > 0) {
			ret.abilityArray = new string[abilityNum];
			for (int i = 0; i < abilityNum; ++i) {
				ret.abilityArray[i] = GetData(id, "ability_name" + (i+1)).GetString();
			}
		}

		return ret;
	}
}
