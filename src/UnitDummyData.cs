/*
 * Loads a JSON text asset of dummy unit records from Resources and converts one record into a
 * UnitData. Load must run first. The static accessors then read the data held by Instance, under
 * keys such as "Unit15" for id 15. GetData returns null when nothing is loaded or the field is
 * absent. ConvertData first checks item_id, then copies the scalar fields by name. It finally
 * builds the skill slot array and a fixed ten-entry panel parameter array.
 */
using UnityEngine;

using LitJson;

using ElveVia;
using ElveVia.Extension;

using Cosmicball;

public class UnitDummyData : CMNBehaviour<UnitDummyData>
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
		Load( "Text/Dummy/", "UnitDummyText" );
	}

	public void Load( string path, string fileName )
	{
		m_Path = path;
		m_FileName = fileName;

		// Reads the asset only while nothing is loaded, so switching files needs data to be null
		// again.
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

	public static JsonData GetData(int charaId, string param)
	{
		JsonData ret = null;

		if( Instance.data != null ){
			string key = "Unit" + charaId;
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

	// [ユニットデータ]
	public static Cosmicball.UnitData ConvertData( int id )
	{
		// item_id is the one field checked before the copy begins. When GetData returns null for
		// it, the method returns null instead of a UnitData.
		if( GetData(id, "item_id") == null ){
			return null;
		}

		Cosmicball.UnitData ret = new Cosmicball.UnitData();

		ret.item_id = GetData(id, "item_id").GetInt();
		ret.character_id = GetData(id, "character_id").GetInt();
		ret.rarity = GetData(id, "rarity").GetInt();
		ret.name = GetData(id, "name").GetString();
		ret.short_name = GetData(id, "short_name").GetString();
		ret.sex = GetData(id, "sex").GetInt();
		ret.age = GetData(id, "age").GetInt();
		ret.home = GetData(id, "home").GetInt();
		ret.homeName = GetData(id, "homeName").GetString();
		ret.race = GetData(id, "race").GetInt();
		ret.height = GetData(id, "height").GetInt();
		ret.weight = GetData(id, "weight").GetInt();
		ret.level = GetData(id, "level").GetInt();
		ret.level_max = GetData(id, "level_max").GetInt();
		ret.exp = GetData(id, "exp").GetInt();
		ret.exp_from = GetData(id, "exp_from").GetInt();
		ret.exp_to = GetData(id, "exp_to").GetInt();
		ret.hp = GetData(id, "hp").GetInt();
		ret.cost = GetData(id, "cost").GetInt();
		ret.str = GetData(id, "str").GetInt();
		ret.add_str = GetData(id, "add_str").GetInt();
		ret.vit = GetData(id, "vit").GetInt();
		ret.add_vit = GetData(id, "add_vit").GetInt();
		ret.agi = GetData(id, "agi").GetInt();
		ret.add_agi = GetData(id, "add_agi").GetInt();
		ret.dex = GetData(id, "dex").GetInt();
		ret.add_dex = GetData(id, "add_dex").GetInt();
		ret.condition = GetData(id, "condition").GetInt();
		ret.job = GetData(id, "job").GetInt();
		ret.mix_count = GetData(id, "mix_count").GetInt();
		ret.sell_price = GetData(id, "sell_price").GetInt();
		ret.resource = GetData(id, "resource").GetString();
		ret.author = GetData(id, "author").GetString();
		ret.battle_start_comment = GetData(id, "battle_start_comment").GetString();
		ret.battle_win_comment = GetData(id, "battle_win_comment").GetString();
		ret.description = GetData(id, "description").GetString();
		ret.model_resource = GetData(id, "model_resource").GetString();
		ret.model_size = GetData(id, "model_size").GetInt();
		ret.bone_type = GetData(id, "bone_type").GetInt();
		ret.voice_resource = GetData(id, "voice_resource").GetString();

		// The slot keys are one-based, so a skill_slot_count of 2 reads skill_slot_type1 and
		// skill_slot_skill_id1, then skill_slot_type2 and skill_slot_skill_id2. With 0 or less,
		// slotArray is not assigned.
		int count = GetData(id, "skill_slot_count").GetInt();

		if(count > 0) {
			ret.slotArray = new SkillSlotData[count];

			for (int i = 0; i < count; i++) {
				ret.slotArray[i] = new SkillSlotData();
				ret.slotArray[i].slot_type = GetData(id, "skill_slot_type"+(i+1)).GetInt();
				ret.slotArray[i].skill_id = GetData(id, "skill_slot_skill_id" + (i+1)).GetInt();
			}
		}

		// Ten entries are allocated whatever the record holds. The loop starts at 1, so
		// panel_param_ids[0] keeps its default 0, and indexes 1 to 9 are filled from
		// panel_param_id1 to panel_param_id9.
		int paramCount = 10;

		if(paramCount > 0) {
			ret.panel_param_ids = new int[paramCount];

			for (int i = 1; i < paramCount; i++) {
				ret.panel_param_ids[i] = GetData(id, "panel_param_id" + i).GetInt();
			}
		}
		
		return ret;
	}
}
