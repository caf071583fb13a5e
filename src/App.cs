/*
 * Turns resource keys into asset paths, swaps UITexture images, picks localized labels from
 * TextData, and builds and opens the app's standard warning and confirmation dialogs. Most texture
 * helpers come in pairs. A path builder only joins a fixed folder with the key, and a Change
 * method skips empty keys and hands the path to CMNUtil.ChangeTexture. Overloads that take data
 * objects reduce to the string overload. Dialog helpers get a dialog parented under the scene's 2D
 * panel, fill in the title, text and button labels, attach a result callback and open it last.
 * Below them, AttributeVariable keeps a dictionary of named child nodes with display settings, and
 * attribute classes tag fields and properties with grouping or replacement-drawing data.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using ElveVia;
using Cosmicball;
using System;

/// <summary>
/// AppUtil has only static members and keeps no state of its own; everything it reads comes from
/// SceneBase.Instance, RuntimeData, TextData or save data at the moment of the call.
/// </summary>
public class AppUtil
{
	/// <summary>
	/// ダイアログのインスタンスを作ります.
	/// </summary>
	/// <returns>A new dialog.</returns>
	/// <param name="path">Path.</param>
	/// <param name="name">Name.</param>
	/// <param name="trans">Parent transform.</param>
	public static WindowBase CreateDialog( string path , string name , Transform trans = null)
	{
		// Stays null, and is returned as null, when the prefab cannot be instantiated or carries
		// no WindowBase; only a found WindowBase gets a background.
		WindowBase _window = null;
		GameObject obj = CMNUtil.InstantiatePrefub( path , name );
		if(obj != null)
		{
			// Assigning transform.parent keeps the object's current world position; a null trans
			// leaves the dialog at the scene root.
			obj.transform.parent = trans;
			_window = obj.GetComponent<WindowBase>();
			if(_window != null)
			{
				// Every window made here gets a black background at half opacity (alpha 0.5)
				// through CreateBackGround, which reuses an existing background under the same
				// parent instead of stacking a new one.
				_window.BackGround = CreateBackGround(new Color(0f, 0f, 0f, 0.5f));
			}
		}
		
		return _window;
	}

	/// <summary>
	/// create backGround
	/// </summary>
	/// <returns>The background.</returns>
	/// <param name="color">Color.</param>
	/// <param name="parentObj">Parent</param>
	public static GameObject CreateBackGround(Color color ,GameObject parentObj = null)
	{
		GameObject backGround = null;

		// Without a 2D camera nothing is searched or created, and the method returns null.
		Camera camera = SceneBase.Instance.Camera2D();
		if(camera != null)
		{
			// Backgrounds hang under the camera's child named "Panel" when it exists, otherwise
			// directly under the camera transform.
			Transform parent = camera.transform.Find("Panel");
			if(parent == null)
			{
				parent = camera.transform;
			}

			//Dialog描画元
			Transform drawTargetTransform = null;
			// The lookup by the fixed name "BackGround[Dialog]" gives each parent at most one
			// background from this method: a second call with the same parent finds the existing
			// object and only recolours it.
			if (parentObj != null)
			{
				drawTargetTransform = parentObj.transform.Find("BackGround[Dialog]");
			}
			else
			{
				drawTargetTransform = parent.Find("BackGround[Dialog]");
			}
				
			if(drawTargetTransform == null)
			{
				// The instance is given the same name the lookups search for, so the next call
				// with this parent finds it.
				backGround = CMNUtil.InstantiatePrefub( "Prefabs/Dialog/BackGround" , "BackGround[Dialog]" );
				if(backGround != null )
				{
					//ダイアログの表示先指定
					if (parentObj != null)
					{
						backGround.transform.parent = parentObj.transform;
					}
					else
					{
						backGround.transform.parent = parent;	
					}
					// Reparenting keeps the world scale, so the local scale is reset to one to fit
					// the parent's space.
					backGround.transform.localScale = Vector3.one;
				}
			}
			else
			{
				backGround = drawTargetTransform.gameObject;
			}

			if(backGround != null)
			{
				// Only the first UITexture found on the background or its children is tinted; a
				// background without one keeps its prefab colour.
				var texture = backGround.GetComponentInChildren<UITexture>();
				if(texture != null)
				{
					texture.color = color;
				}
			}
            //DialogのLayer設定
            if (parentObj != null)
            {
                // The layer is copied whether the background was created or reused: from parentObj
                // when one is given, otherwise from the 2D camera.
                backGround.layer = parentObj.layer;
            }
            else
            {
                backGround.layer = camera.gameObject.layer;
            }
        }
        
        return backGround;
	}

	/// <summary>
	/// get world map path.
	/// </summary>
	/// <returns>The path world.</returns>
	/// <param name="map_id">Map I.</param>
	public static string GetPathWorld( int map_id )
	{
		// Format "00" pads to at least two digits: map 3 gives "Prefabs/World/World03/World03",
		// map 12 gives "World12", and 123 stays "World123".
		return "Prefabs/World/World" + map_id.ToString("00") + "/World" + map_id.ToString("00");
	}

	/// <summary>
	/// get World Area path
	/// </summary>
	/// <returns>The path world area.</returns>
	/// <param name="map_id">Map I.</param>
	/// <param name="area_id">Area I.</param>
	public static string GetPathWorldArea( int map_id , int area_id )
	{
		// Both ids are padded the same way: map 1, area 5 gives
		// "Prefabs/World/World01/Area/PlanetArea05".
		return "Prefabs/World/World" + map_id.ToString("00") + "/Area/PlanetArea" + area_id.ToString("00");
	}

	/// <summary>
	/// get World Area path
	/// </summary>
	/// <returns>The path world area.</returns>
	/// <param name="map_id">Map I.</param>
	/// <param name="area_id">Area I.</param>
	public static string GetPathTechnicalWorldArea( int map_id , int area_id )
	{
		// Differs from GetPathWorldArea only in the file prefix: map 1, area 5 gives
		// "Prefabs/World/World01/Area/ExtraPlanetArea05".
		return "Prefabs/World/World" + map_id.ToString("00") + "/Area/ExtraPlanetArea" + area_id.ToString("00");
	}
	
	//戦闘マップリソースパス作成関数
	public static string GetPathBattleStage( string resource )
	{
		// The resource name serves as both folder and file name: "stage01" gives
		// "Maps/stage01/stage01".
		return "Maps/" + resource + "/" + resource;
	}

	//キャラクターリソースパス作成関数
	public static string GetPathBattleUnit( string resource )
	{
		// Unlike battle stages, a unit's resource is taken as the whole path under "Characters/",
		// with no repeated folder name.
		return "Characters/" + resource;
	}
	
	/// <summary>
	/// マップカテゴリ名を取得する処理
	/// </summary>
	/// <returns>The map category name.</returns>
	/// <param name="_category">E_MAP category.</param>
	public static string GetCategoryName( int _category)
	{
		// Category names sit in consecutive "Param" text ids counted from 24000, so category 3
		// reads id 24003.
		return TextData.GetText("Param",24000 + _category);
	}

	/// <summary>
	/// 取得値の種類の名称を取得する
	/// </summary>
	/// <returns>The Compound value name.</returns>
	/// <param name="_valueType">E_COMPOUND_VALUE.</param>
	public static string GetValueName( int _valueType)
	{
		// Value-type names sit in consecutive "Param" ids counted from 300004, so value type 2
		// reads id 300006.
		return TextData.GetText("Param",300004 + _valueType);
	}

	/// <summary>
	/// キャラクテクスチャパス名を取得する
	/// </summary>
	/// <returns>The texture type name.</returns>
	/// <param name="type">Type.</param>
	public static string GetCharaTextureTypeName( AppDefine.ECharaTextureType type )
	{
        string[] texturtSuffix;
        // Several types share a suffix: indexes 0, 1 and 4 give "_illust", and 2 and 3 give
        // "_ficon".
        texturtSuffix = new string[]{
            "_illust",
            "_illust",
            "_ficon",
            "_ficon",
            "_illust",
        };

        // The enum's underlying value is used directly as the array index, so only values 0 to 4
        // are valid; any other value throws IndexOutOfRangeException.
        return texturtSuffix[(int)type];
	}

	public static string GetCharaTextureTypeName( string resource , AppDefine.ECharaTextureType type )
	{
		// Gives a file name without folder: resource "c001" with a type whose suffix is "_ficon"
		// gives "c001_ficon".
		return  resource + AppUtil.GetCharaTextureTypeName(type);
	}

	public static string GetPathCharaTexture( string resource , AppDefine.ECharaTextureType type)
	{
		// The resource name is both folder and file prefix: "c001" with an "_illust" type gives
		// "Textures/Characters/c001/c001_illust".
		return "Textures/Characters/" + resource + "/" + resource + AppUtil.GetCharaTextureTypeName(type);
	}

	/// <summary>
	/// Changes the chara texture.
	/// </summary>
	/// <returns>The chara texture.</returns>
	/// <param name="tex">Tex.</param>
	/// <param name="resource">Resource.</param>
	/// <param name="type">Type.</param>
	public static void ChangeCharaTexture(UITexture tex , string resource , AppDefine.ECharaTextureType type)
	{
		// A null or empty resource leaves the texture unchanged. Each string-keyed Change method
		// in this class uses the same guard.
		if(!string.IsNullOrEmpty(resource))
		{
			string path = AppUtil.GetPathCharaTexture( resource , type );

			CMNUtil.ChangeTexture( tex , path );
		}
	}

	public static void ChangeCharaTexture(GameObject gmo , string resource , AppDefine.ECharaTextureType type)
	{
		if(gmo != null)
		{
			// GetComponent returns null when the object has no UITexture, and that value is passed
			// on to the UITexture overload as it is.
			ChangeCharaTexture( gmo.GetComponent<UITexture>() , resource , type);
		}
	}

	public static void ChangeCharaTexture(UITexture tex , CharaData data , AppDefine.ECharaTextureType type)
	{
		if(data != null)
		{
			// A null CharaData is skipped here. A non-null one with an empty resource is skipped
			// by the string overload.
			ChangeCharaTexture( tex , data.resource , type);
		}
	}
	
	public static void ChangeCharaTexture(GameObject gmo , CharaData data , AppDefine.ECharaTextureType type)
	{
		if(gmo != null)
		{
			// Chains two overloads: GameObject to its UITexture, then CharaData to its resource
			// string.
			ChangeCharaTexture( gmo.GetComponent<UITexture>() , data , type);
		}
	}
	
	/// <summary>
	/// Gets the path planet texture.
	/// </summary>
	/// <returns>The path planet texture.</returns>
	/// <param name="resource">Resource.</param>
	public static string GetPathPlanetTexture( string resource )
	{
		return "Textures/SingleMode/Planets/" + resource;
	}
	
	/// <summary>
	/// Changes the planet texture.
	/// </summary>
	/// <returns>The planet texture.</returns>
	/// <param name="resource">Resource.</param>
	public static void ChangePlanetTexture(UITexture tex , string resource )
	{
		if(!string.IsNullOrEmpty(resource))
		{
			// Planets use a flat folder, so the resource is the file name under
			// "Textures/SingleMode/Planets/".
			string path = AppUtil.GetPathPlanetTexture( resource );
			
			CMNUtil.ChangeTexture( tex , path );
		}
	}
	
	/// <summary>
	/// 背景テクスチャパスを取得する処理.
	/// </summary>
	/// <returns>The path single background texture.</returns>
	/// <param name="resource">Resource.</param>
	public static string GetPathSingleBackGroundTexture( string resource )
	{
		return "Textures/Common/BG/" + resource;
	}
	
	/// <summary>
	/// バナーテクスチャパスを取得する処理.
	/// </summary>
	/// <returns>The path web banner texture.</returns>
	/// <param name="resource">Resource.</param>
	public static string GetPathWebBannerTexture( string resource )
	{
		// Unlike the other builders, this one adds the ".png" extension and passes the relative
		// path through HttpMsgPackRequest.GetResourceUrl, so the result is a server resource
		// address rather than a Resources path.
		return HttpMsgPackRequest.GetResourceUrl( "resource/img/Banner/" + resource + ".png");
	}
	
	/// <summary>
	/// ガチャバナーテクスチャパスを取得する処理.
	/// </summary>
	/// <returns>The path gacha banner texture.</returns>
	/// <param name="resource">Resource.</param>
	public static string GetPathGachaBannerTexture( string resource )
	{
		return "Textures/Gacha/GachaBanner/" + resource;
	}
	
	/// <summary>
	/// ガチャバナーテクスチャを切り替える処理.
	/// </summary>
	/// <returns>The gacha banner texture.</returns>
	/// <param name="resource">Resource.</param>
	public static void ChangeGachaBannerTexture(UITexture tex , string resource )
	{
		if(!string.IsNullOrEmpty(resource))
		{
			string path = AppUtil.GetPathGachaBannerTexture( resource );
			CMNUtil.ChangeTexture( tex , path );
		}
	}
	
	/// <summary>
	/// ガチャの呼び出しボタンテクスチャパスを取得する処理.
	/// </summary>
	/// <returns>The path gacha login button texture.</returns>
	/// <param name="resource">Resource.</param>
	public static string GetPathGachaButtonTexture( string resource )
	{
		return "Textures/Gacha/GachaButton/" + resource;
	}
	
	public static string GetPathTrainingMap( string resource )
	{
		return "Textures/Common/TrainingMap/" + resource;
	}

	/// <summary>
	/// ガチャの呼び出しボタンテクスチャを切り替える処理.
	/// </summary>
	/// <returns>The gacha button texture.</returns>
	/// <param name="resource">Item data.</param>
	public static void ChangeGachaButtonTexture(UITexture tex , Cosmicball.ItemData data)
	{
        // A null item becomes an empty string, which the string overload ignores, so the texture
        // stays as it was. The Emblem, Training, Item and StampRank data overloads below follow
        // the same pattern.
        ChangeGachaButtonTexture(tex, data != null ? data.resource : string.Empty);
	}

    /// <summary>
	/// ガチャの呼び出しボタンテクスチャを切り替える処理
	/// </summary>
	/// <returns>The gacha button texture.</returns>
	/// <param name="resource">Item data.</param>
	public static void ChangeGachaButtonTexture( UITexture tex , string resource )
	{
		if(!string.IsNullOrEmpty( resource ))
		{
			string path = AppUtil.GetPathGachaButtonTexture( resource );
			CMNUtil.ChangeTexture( tex , path );
		}
	}
	
	/// <summary>
	/// コロシアムバナーテクスチャパスを取得する処理.
	/// </summary>
	/// <returns>The path gacha banner texture.</returns>
	/// <param name="resource">Resource.</param>
	public static string GetPathColosseumBannerTexture( string resource )
	{
		return "Textures/Common/Banner/" + resource;
	}

	/// <summary>
	/// ゴッドネームのテクスチャパスを取得する
	/// </summary>
	/// <param name="resource">Resource.</param>
	public static string GetPathEmblemTexture( string resource )
	{
		return "Textures/Common/Emblem/" + resource;
	}

	public static string[] GetPathEmblemTextures( string resource1 ,string resource2 ,string resource3 ,string resource4 )
	{
		// Builds the four emblem paths in argument order. Each goes through GetPathEmblemTexture
		// on its own, so a null argument just yields the bare folder "Textures/Common/Emblem/".
		string[] paths = new string[	4 ];

		paths[ 0 ] = GetPathEmblemTexture( resource1 );
		paths[ 1 ] = GetPathEmblemTexture( resource2 );
		paths[ 2 ] = GetPathEmblemTexture( resource3 );
		paths[ 3 ] = GetPathEmblemTexture( resource4 );

		return paths;
	}

	/// <summary>
	/// ゴッドネームのテクスチャを切り替える
	/// </summary>
	/// <returns>The gacha button texture.</returns>
	/// <param name="resource">Item data.</param>
	public static void ChangeEmblemTexture( UITexture tex , Cosmicball.ItemData data)
	{
        ChangeEmblemTexture(tex, data != null ? data.resource : string.Empty);
	}

    /// <summary>
	/// ゴッドネームのテクスチャを切り替える
	/// </summary>
	/// <returns>The gacha button texture.</returns>
	/// <param name="resource">Item data.</param>
	public static void ChangeEmblemTexture(UITexture tex , string resource)
	{
		if(!string.IsNullOrEmpty(resource))
		{
			string path = AppUtil.GetPathEmblemTexture(resource);
			CMNUtil.ChangeTexture( tex , path );
		}
	}
	
	/// <summary>
	/// トレーニングテクスチャパスを取得する処理.
	/// </summary>
	/// <returns>The path training texture.</returns>
	/// <param name="resource">Resource.</param>
	public static string GetPathTrainingTexture( string resource )
	{
		return "Textures/Training/" + resource;
	}
	
	/// <summary>
	/// トレーニングテクスチャを切り替える処理.
	/// </summary>
	/// <returns>The gacha button texture.</returns>
	/// <param name="resource">Item data.</param>
	public static void ChangeTrainingTexture(UITexture tex ,Cosmicball.TrainingData data)
	{
        // A null TrainingData is reduced to an empty string, so no texture load is attempted.
        ChangeTrainingTexture(tex, data != null ? data.resource : string.Empty);
	}

    /// <summary>
	/// トレーニングテクスチャを切り替える処理
	/// </summary>
	/// <returns>The gacha button texture.</returns>
	/// <param name="resource">Item data.</param>
	public static void ChangeTrainingTexture(UITexture tex , string resource)
	{
		if(!string.IsNullOrEmpty( resource ))
		{
			string path = AppUtil.GetPathTrainingTexture( resource );
			CMNUtil.ChangeTexture( tex , path );
		}
	}
	
	/// <summary>
	/// アイテムテクスチャパスを取得する処理.
	/// </summary>
	/// <returns>The path gacha login button texture.</returns>
	/// <param name="resource">Resource.</param>
	public static string GetPathItemTexture( string resource )
	{
		return "Textures/Common/Item/" + resource;
	}	
	
	/// <summary>
	/// アイテムテクスチャパスを取得する処理.
	/// </summary>
	/// <returns>The path gacha button texture.</returns>
	/// <param name="resource">Resource.</param>
	public static string GetPathBreakLimitItemTexture( string resource )
	{
		return "Textures/Common/Item_BreakLimit/" + resource;
	}

	/// <summary>
	/// アイテムテクスチャパスを取得する処理.
	/// ※イベント配下にＢＰによるアイテム全般
	/// </summary>
	/// <returns>The path gacha button texture.</returns>
	/// <param name="resource">Resource.</param>
	public static string GetPathEvetItemTexture( int evemtId , string resource )
	{
		// The event folder name comes from "Param" text 301500, used as a template filled with the
		// event id; the folder layout therefore follows that text entry, and the item resource is
		// appended after it.
		return "Textures/Event/"
			+ CMNUtil.StrFormat(TextData.GetText("Param", 301500), new string[]{ evemtId.ToString() })
				+ "/" + resource;
	}
	
	/// <summary>
	/// アイテムテクスチャを切り替える処理.
	/// </summary>
	/// <returns>The gacha button texture.</returns>
	/// <param name="resource">Item data.</param>
	public static void ChangeItemTexture( UITexture tex , Cosmicball.ShopStoreProduct data)
	{
        // Shop products supply their resource_goods field rather than a resource field.
        ChangeItemTexture(tex, data != null ? data.resource_goods : string.Empty);
	}

    /// <summary>
	/// アイテムテクスチャを切り替える処理
	/// </summary>
	/// <returns>The gacha button texture.</returns>
	/// <param name="resource">Item data.</param>
	public static void ChangeItemTexture( UITexture tex , string resource )
	{
		if(!string.IsNullOrEmpty( resource ))
		{
			string path = AppUtil.GetPathItemTexture( resource );
			CMNUtil.ChangeTexture( tex , path );
		}
	}
	
	/// <summary>
	/// 勲章テクスチャパスを取得する処理.
	/// </summary>
	/// <returns>The path gacha login button texture.</returns>
	/// <param name="resource">Resource.</param>
	public static string GetPathStampRankTexture( string resource )
	{
		return "Textures/Common/StampRank/" + resource;
	}
	
	/// <summary>
	/// 勲章テクスチャを切り替える処理.
	/// </summary>
	/// <returns>The gacha button texture.</returns>
	/// <param name="resource">Item data.</param>
	public static void ChangeStampRankTexture(UITexture tex ,Cosmicball.ItemData data)
	{
        ChangeStampRankTexture(tex, data != null ? data.resource : string.Empty);
	}

    /// <summary>
	/// 勲章テクスチャを切り替える処理
	/// </summary>
	/// <returns>The gacha button texture.</returns>
	/// <param name="resource">Item data.</param>
	public static void ChangeStampRankTexture( UITexture tex , string resource )
	{
		if(!string.IsNullOrEmpty( resource ))
		{
			string path = AppUtil.GetPathStampRankTexture( resource );
			CMNUtil.ChangeTexture( tex , path );
		}
	}

	/// <summary>
	/// ガチャライトテクスチャパスの作成処理.
	/// </summary>
	/// <returns>The path gacha Texture.</returns>
	/// <param name="resource">Resource.</param>
	public static string GetPathGachaLightTexture( int rarity )
	{
		// The rarity is appended after a literal "0" with no padding: rarity 3 gives
		// "gc_light_03", while rarity 12 gives "gc_light_012".
		return "Textures/GachaMovie/gc_light_0" + rarity.ToString();
	}
	
	/// <summary>
	/// ガチャライトテクスチャを切り替える処理.
	/// </summary>
	/// <returns>The gacha banner texture.</returns>
	/// <param name="resource">Resource.</param>
	public static void ChangeGachaLightTexture( UITexture tex , int rarity )
	{
		// Rarity 0 or below is ignored and the current texture is kept.
		if(rarity > 0)
		{
			string path = GetPathGachaLightTexture( rarity );
			
			CMNUtil.ChangeTexture( tex , path );
		}
	}

	/// <summary>
	/// ガチャテクスチャパスの作成処理.
	/// </summary>
	/// <returns>The path gacha Texture.</returns>
	/// <param name="resource">Resource.</param>
	public static string GetPathGachaTexture( string resource )
	{
		return "Textures/Gacha/GachaMovie/" + resource;
	}
	
	/// <summary>
	/// ガチャプレハブパスの作成処理.
	/// </summary>
	/// <returns>The path gacha texture.</returns>
	/// <param name="resource">Resource.</param>
	public static string GetPathGachaPrefab( string resource )
	{
		return "Prefabs/Gacha/Gc_Item/" + resource;
	}

	/// <summary>
	/// チュートリアルテクスチャパスの作成処理.
	/// </summary>
	/// <returns>The path gacha Texture.</returns>
	/// <param name="resource">Resource.</param>
	public static string GetPathTutorialTexture( string resource )
	{
		return "Textures/Tutorial/" + resource;
	}
	
	/// <summary>
	/// 時間e表示する文字列を取得する処理.
	/// </summary>
	/// <returns>The back group texture.</returns>
	/// <param name="_minutes">minutes.</param>
	public static string GetTimeText( int _minutes )
	{
		if(_minutes <= 0)
		{
			// Zero or negative minutes are shown as 0 with the minutes template (301301).
			return CMNUtil.StrFormat( TextData.GetText("Param" , 301301) , new string[]{ string.Format("{0:#,0}", 0) } );
		}
		else if(_minutes >= 1440)
		{
			// From 1440 minutes, one day, whole days are shown using integer division, so 3000
			// minutes gives 2 and the remainder is dropped.
			return CMNUtil.StrFormat( TextData.GetText("Param" , 301303) , new string[]{ string.Format("{0:#,0}", (_minutes / 1440)) } );
		}
		else if(_minutes >= 60)
		{
			// From 60 to 1439 minutes, whole hours are shown: 150 minutes gives 2.
			return CMNUtil.StrFormat( TextData.GetText("Param" , 301302) , new string[]{ string.Format("{0:#,0}", (_minutes / 60)) } );
		}
		
		// Under 60 the minutes are shown as given, e.g. 45. The "{0:#,0}" format adds the current
		// culture's group separators once a number reaches four digits.
		return CMNUtil.StrFormat( TextData.GetText("Param" , 301301) , new string[]{ string.Format("{0:#,0}", _minutes) } );

	}

	/// <summary>
	/// メニューバナーテクスチャパスを取得する処理.
	/// </summary>
	/// <returns>The path menu banner texture.</returns>
	/// <param name="resource">Resource.</param>
	public static string GetPathMenuBannerTexture( string resource )
	{
		// Resolves to the same folder as GetPathGachaBannerTexture.
		return "Textures/Gacha/GachaBanner/" + resource;
	}
	
	/// <summary>
	/// レギレーションチェック.
	/// </summary>
	/// <returns><c>true</c>, if chec was regulationed, <c>false</c> otherwise.</returns>
	public static bool RegulationCheck()
	{
        return true;
	}
	
	/// <summary>
	/// Gets the name of the difficulty.
	/// </summary>
	/// <returns>The difficulty name.</returns>
	/// <param name="difficulty">Difficulty.</param>
	public static string GetDifficultyName(AppDefine.Difficulty difficulty)
	{
		string name = string.Empty;
		
		switch(difficulty)
		{
		case( AppDefine.Difficulty.Normal ):
			// Each difficulty reads its own "SingleMode" text id, from 90010 for Normal to 90013
			// for Nightmare.
			name = TextData.GetText("SingleMode", 90010);
			break;
		case( AppDefine.Difficulty.Hard ):
			name = TextData.GetText("SingleMode", 90011);
			break;
		case( AppDefine.Difficulty.Inferno ):
			name = TextData.GetText("SingleMode", 90012);
			break;
		case( AppDefine.Difficulty.Nightmare ):
			name = TextData.GetText("SingleMode", 90013);
			break;
		default:
			// A difficulty outside the four listed gets the literal, unlocalized "unknown".
			name = "unknown";
			break;
		}
		return name;
	}


	/// <summary>
	/// ダウンロードサイズと空サイズをチェック.
	/// falseの場合はダイアログを開く.
	/// </summary>
	public static bool CheckDiskSize(long disk_size)
	{
		bool result = true;

		// A size of zero or below skips the storage query and counts as enough.
		if( disk_size > 0 )
		{
			// Space already held by Unity's asset cache (Caching.spaceOccupied) counts as
			// available on top of free internal storage. Example: 500 MB needed, with 300 MB free
			// plus 100 MB cached, gives 400 MB, so the check fails.
			long space = NativeAccessor.GetInternalStorageFreeSize() + Caching.spaceOccupied;
			if( space < disk_size )
			{
				// Only the failing branch returns the screen sleep timeout to the system setting.
				// No dialog is opened here; OpenDialogCapacityShortage exists for that.
				Screen.sleepTimeout = SleepTimeout.SystemSetting;
				result = false;
			}
		}
		return result;
	}

	//容量不足で、アセットダウンロードできない場合のダイアログ
	public static AppDialog OpenDialogCapacityShortage( AppDialog dialog , long disk_size )
	{
		// A dialog passed in is reused and only refilled. A new one is created only for null,
		// under the front camera's "Panel" child when that camera exists.
		if(dialog == null)
		{
            Camera camera = SceneBase.Instance.FrontCamera();

			dialog = AppDialog.CreateDialog(
						AppDialog.EDialogSize.eL ,
						AppDialog.EDialogType.eOk ,
						"ErrorDialog" ,
                        camera != null ? camera.transform.Find("Panel") : null
					);
		}

		if(dialog != null)
		{
			// Bytes become whole megabytes by truncating integer division: 157,286,400 bytes shows
			// as 150, and anything under 1 MB shows as 0.
			long disk_size_mb = disk_size / 1024 / 1024;
			string title = TextData.GetText("Title", 200020);//空き領域不足
			// The megabyte figure fills the placeholder of "Title" text 200021.
			string message = CMNUtil.StrFormat(TextData.GetText("Title" , 200021) , new string[]{ disk_size_mb.ToString() });

			dialog.SetData(
				title ,
				message ,
				null
				);
			dialog.SetButtonText( TextData.GetText("System", 10100) , null);
			dialog.Open();//ダイアログを開く
		}
		// The returned dialog, new or reused, can be passed back in on the next call, so repeated
		// failures refill one dialog.
		return dialog;
	}

	/// <summary>
	/// Web閲覧ダイアログの作成.
	/// </summary>
	public static WebViewDialog CreateWebView( Transform transform )
	{
		WebViewDialog webview = null;

		string path = "Prefabs/Common/WebViewDialog";
		// The prefab is loaded through CMNResources and then instantiated under the parent of the
		// given transform, not under the transform itself.
		GameObject prefab = CMNResources.Load( path ) as GameObject;
		if(prefab != null)
		{
			GameObject dialog = CMNUtil.InstantiatePrefub((UnityEngine.Object)prefab ,"WebViewDialog" , transform.parent );
			dialog.transform.localScale = Vector3.one;
			if(dialog != null)
			{
				// The web view takes the layer of the given transform's object, so it sits on the
				// same layer as the caller.
				dialog.SetLayer( transform.gameObject.layer );
				webview = dialog.GetComponent<WebViewDialog>();
			}
		}

		return webview;
	}
	
	/// <summary>
	/// Gets the name of the unit rarity.
	/// </summary>
	/// <returns>The unit rarity name.</returns>
	/// <param name="rarity">Rarity.</param>
	public static string GetUnitRarityName( int rarity )
	{
		// Rarities outside N, R, SR and UR return "none", which GetUnitRaritySpriteName turns into
		// "Icon_none".
		string _name = "none";
		
		switch( rarity )
		{
		case( (int)AppDefine.Rarity.N ):
			// Each rarity reads its own "Param" text id, from 300400 for N to 300403 for UR.
			_name = TextData.GetText("Param", 300400);
			break;
		case( (int)AppDefine.Rarity.R ):
			_name = TextData.GetText("Param", 300401);
			break;
		case( (int)AppDefine.Rarity.SR ):
			_name = TextData.GetText("Param", 300402);
			break;
		case( (int)AppDefine.Rarity.UR ):
			_name = TextData.GetText("Param", 300403);
			break;
		}
		
		return _name;
	}
	
	/// <summary>
	/// Gets the name of the unit rarity sprite.
	/// </summary>
	/// <returns>The unit rarity sprite name.</returns>
	/// <param name="rarity">Rarity.</param>
	public static string GetUnitRaritySpriteName( int rarity )
	{
		// The sprite name is "Icon_" followed by the text GetUnitRarityName reads from the "Param"
		// table, not a fixed key.
		return "Icon_" + AppUtil.GetUnitRarityName( rarity );
	}

	/// <summary>
	/// Gets the name of the unit rarity sprite.
	/// </summary>
	/// <returns>The unit rarity sprite name.</returns>
	/// <param name="rarity">Rarity.</param>
	public static string GetGachaMovieUnitRaritySpriteName( int rarity )
	{
		// Unknown rarities return this empty string as the path.
		string _name = string.Empty;

		switch( rarity )
		{
		case( (int)AppDefine.Rarity.N ):
			_name = "Textures/GachaMovie/gc_N_large";
			break;
		case( (int)AppDefine.Rarity.R ):
			_name = "Textures/GachaMovie/gc_R_large";
			break;
		case( (int)AppDefine.Rarity.SR ):
			_name = "Textures/GachaMovie/gc_SR_large";
			break;
		case( (int)AppDefine.Rarity.UR ):
			// The UR case loads the file named gc_GR_large.
			_name = "Textures/GachaMovie/gc_GR_large";
			break;
		}

		return _name;
	}

	/// <summary>
	/// 階級リソースパス作成関数
	/// </summary>
	/// <returns>The path rank.</returns>
	/// <param name="rank">Rank.</param>
	public static string GetPathRank(int rank)
	{
		// A rank that is not listed (0, negatives, or anything above 21 except 99) keeps this
		// default and maps to Bronze01.
		string resource = "Bronze01";
		switch (rank)
		{
		// Ranks 1 to 20 move up in blocks of five per tier: rank 7 is the second Silver,
		// "Silver02", and rank 16 is "Platinum01".
		case 1:
			resource = "Bronze01";
			break;
		case 2:
			resource = "Bronze02";
			break;
		case 3:
			resource = "Bronze03";
			break;
		case 4:
			resource = "Bronze04";
			break;
		case 5:
			resource = "Bronze05";
			break;
		case 6:
			resource = "Silver01";
			break;
		case 7:
			resource = "Silver02";
			break;
		case 8:
			resource = "Silver03";
			break;
		case 9:
			resource = "Silver04";
			break;
		case 10:
			resource = "Silver05";
			break;
		case 11:
			resource = "Gold01";
			break;
		case 12:
			resource = "Gold02";
			break;
		case 13:
			resource = "Gold03";
			break;
		case 14:
			resource = "Gold04";
			break;
		case 15:
			resource = "Gold05";
			break;
		case 16:
			resource = "Platinum01";
			break;
		case 17:
			resource = "Platinum02";
			break;
		case 18:
			resource = "Platinum03";
			break;
		case 19:
			resource = "Platinum04";
			break;
		case 20:
			resource = "Platinum05";
			break;
		// Ranks 21 and 99 share SuperCluster01.
		case 21:
			resource = "SuperCluster01";
			break;
		case 99:
			resource = "SuperCluster01";
			break;

		}
		
		return  "Textures/Common/RateName/" + resource;
	}

	/// <summary>
	/// アイテムアイコンスプライト名の作成
	/// </summary>
	/// <param name="_item">Item.</param>
	public static string GetIconSpriteName(ItemData _item)
	{
		string _icon = string.Empty;
		// The item's integer category is cast to ItemCategory. Categories not listed return an
		// empty string.
		switch((AppDefine.ItemCategory)_item.category)
		{
		case AppDefine.ItemCategory.eChargeGameMoney://課金ゲームマネー
		case AppDefine.ItemCategory.eFreeGameMoney://無課金ゲームマネー
			// Each branch fills the same "System" template 10703: currencies use a fixed sprite
			// name, and consumables, stamina and training items use their own resource.
			_icon = CMNUtil.StrFormat( TextData.GetText("System" , 10703) , new string[]{ "Icon_Money" } );
			break;
		case AppDefine.ItemCategory.eExchangeMoney://交換通貨
			_icon = CMNUtil.StrFormat( TextData.GetText("System" , 10703) , new string[]{ "Icon_Soul" } );
			break;
		case AppDefine.ItemCategory.eChargeStone://課金燐晶
		case AppDefine.ItemCategory.eFreeStone://無課金燐晶
			_icon = CMNUtil.StrFormat( TextData.GetText("System" , 10703) , new string[]{ "Icon_Crystal" } );
			break;
		case AppDefine.ItemCategory.ePossession://消費アイテム
		case AppDefine.ItemCategory.eRecoverStamina://スタミナ
		case AppDefine.ItemCategory.eTrainingItem://トレーニングアイテム
			_icon = CMNUtil.StrFormat( TextData.GetText("System" , 10703), new string[]{ _item.resource } );
			break;
		}
		
		return _icon;
	}
	
	/// <summary>
	/// job image string
	/// </summary>
	/// <returns>The job sprite name.</returns>
	/// <param name="job">Job.</param>
	public static string GetJobSpriteName(int job)
	{
		// D2 pads to two digits: job 5 gives "Type05", job 12 gives "Type12", job 123 stays
		// "Type123", and job -3 gives "Type-03".
		return string.Format("Type{0:D2}", job);
	}

	/// <summary>
	/// Restores team state from the runtime caches before a jump to the shop. Nothing happens
	/// unless both the team and unit caches exist.
	/// </summary>
	private static void TeamMenuWidgetRevert()
	{
		//TeamMenuWidgetを元に戻す
		if(RuntimeData.dictTeamDataCache == null || RuntimeData.dictUnitDataCache == null)
		{
			return;
		}
		
		// Unit-team assignment is reapplied first, so the team data handed to the widget
		// afterwards already reflects it.
		TeamUnitCollectionConverter.SetUnitTeam( RuntimeData.dictUnitDataCache , RuntimeData.dictTeamDataCache );
		
		TeamMenuWidget teamWidget = WidgetEngine.GetWidget<TeamMenuWidget>();
		if(teamWidget != null)
		{
			// The unlocked team count is read from the live widget, so this step and the widget
			// refresh run only when a TeamMenuWidget is present.
			TeamUnitCollectionConverter.SetUnlockTeamNumber(RuntimeData.dictTeamDataCache, teamWidget.GetUnlockTeamNum());
			teamWidget.SetData( RuntimeData.dictTeamDataCache );
			teamWidget.SetCanRecoverMember( true );
		}
	}

	/// <summary>
	/// ダイアログを表示（足りないオブジェクト名に合わせてメッセージを変える）
	/// </summary>
	/// <param name="funcClose">Close callback.</param>
	public static void OpenDialogShortOfGameMoney(System.Action funcClose = null)
	{
		//err音再生
		SEPlayer.PlayOneShot( "se_062_warning", 1f, 1f );
		
		// The dialog goes under the scene's 2D panel, or gets a null parent when there is no
		// panel.
		GameObject parent = SceneBase.Instance.Panel2D();
		
		AppDialog dialog = AppDialog.GetDialog(
			AppDialog.EDialogSize.eL,
			AppDialog.EDialogType.eYesNo,
			"ShortOfGameMoney",
			parent != null ? parent.transform : null );
		
		string _title = TextData.GetText("System", 10019);
		string _text = TextData.GetText("System", 10014);
		string _yesText = TextData.GetText("System", 10101);
		string _noText = TextData.GetText("System", 10102);
		// The current game money is formatted into its own line and passed to SetData as a
		// separate argument. The real-money variant instead appends the balance to the body text.
		string _consumeNum = CMNUtil.StrFormat( TextData.GetText("System", 10016), new string[]{ RuntimeData.GameMoney.ToString() } );
		
		// With no dialog the method returns after the sound; funcClose is not called.
		if(dialog == null)
		{
			return;
		}			
		
		dialog.SetData(_title, _text, _consumeNum, null);
		dialog.SetButtonText( _yesText, _noText );
		// Result 1 is the yes button: the team widget is restored and the scene changes to Shop,
		// without calling funcClose. Any other result runs funcClose if one was given.
		dialog.ButtonFunction = (int result) => {
			if(result == 1)
			{
				//TeamMenuWidgetを元に戻す
				AppUtil.TeamMenuWidgetRevert();

				//ショップへ飛ばす
				AppScene _appscene = SceneBase.Instance as AppScene;
				_appscene.ChangeScene("Shop");
			}
			else
			{
				if(funcClose != null)
				{
					funcClose();
				}
			}
		};
		dialog.Open();
		
	}
	
	/// <summary>
	/// ダイアログを表示（有料ゲーム買もん不足）
	/// </summary>
	public static void OpenDialogShortOfRealMoney(System.Action funcClose = null)
	{
		//err音再生
		SEPlayer.PlayOneShot( "se_062_warning", 1f, 1f );
		
		GameObject parent = SceneBase.Instance.Panel2D();
		
		// The dialog is requested under the name "ShortOfRealMoney" with a yes/no layout, like the
		// game-money dialog.
		AppDialog dialog = AppDialog.GetDialog(
			AppDialog.EDialogSize.eL,
			AppDialog.EDialogType.eYesNo,
			"ShortOfRealMoney",
			parent != null ? parent.transform : null );
		
		string _title = TextData.GetText("System", 10018);
		string _text = TextData.GetText("System", 10013);
		string _yesText = TextData.GetText("System", 10101);
		string _noText = TextData.GetText("System", 10102);
		// The real-money balance, filled into "System" template 10017, goes on a new line after
		// the body text.
		_text = _text + "\n" + CMNUtil.StrFormat( TextData.GetText("System", 10017), new string[]{ RuntimeData.RealMoney.ToString() });
		
		if(dialog == null)
		{
			return;
		}			
		
		dialog.SetData(_title, _text, null);
		dialog.SetButtonText( _yesText, _noText );
		// Same branching as the game-money dialog: yes restores the team widget and opens the
		// shop, and any other result runs funcClose.
		dialog.ButtonFunction = (int result) => {
			if(result == 1)
			{
				//TeamMenuWidgetを元に戻す
				AppUtil.TeamMenuWidgetRevert();

				//ショップへ飛ばす
				AppScene _appscene = SceneBase.Instance as AppScene;
				_appscene.ChangeScene("Shop");
			}
			else
			{
				if(funcClose != null)
				{
					funcClose();
				}
			}
		};
		dialog.Open();
	}

	/// <summary>
	/// 交換不足ダイアログを表示
	/// </summary>
	public static void OpenDialogShortOfExchangeMoney(string title = null , System.Action funcClose = null)
	{
		//err音再生
		SEPlayer.PlayOneShot( "se_062_warning", 1f, 1f );
		
		GameObject parent = SceneBase.Instance.Panel2D();
		
		AppDialog dialog = AppDialog.GetDialog(
			AppDialog.EDialogSize.eL,
			AppDialog.EDialogType.eClose,
			"ShortOfGameMoney",
			parent != null ? parent.transform : null );
		
		// A null title falls back to "Shop" text 80809; an empty string is kept as given.
		if (title == null)
		{
			title = TextData.GetText("Shop", 80809);
		}
		
		string _text = TextData.GetText("System", 10015);
		string _closeText = TextData.GetText("System", 10105);
		
		if(dialog == null)
		{
			return;
		}			
		
		dialog.SetData(title, _text, null);
		// Only one label is set, matching the eClose layout requested above.
		dialog.SetButtonText( _closeText, null );
		dialog.ButtonFunction = (int result) => {
			// Only result 2 runs funcClose.
			if(result == 2)
			{
				if(funcClose != null)
				{
					funcClose();
				}
			}
		};
		dialog.Open();
		
	}
    
	/// <summary>
	/// ダイアログを表示(ショップのメンテメッセージ)
	/// </summary>
	/// <param name="_text">Text.</param>
	public static void OpenDialogShopMaintenance( string _text )
	{
		//err音再生
		SEPlayer.PlayOneShot( "se_062_warning", 1f, 1f );
		
		GameObject parent = SceneBase.Instance.Panel2D();
		
		AppDialog dialog = AppDialog.GetDialog(
			AppDialog.EDialogSize.eL,
			AppDialog.EDialogType.eOk,
			"ShopMaintenance",
			parent != null ? parent.transform : null );
		
		string _title = TextData.GetText("System", 10800);
		// The caller's message is shown unchanged as the body.
		string _message = _text;
		string _okText = TextData.GetText("Result", 71306);
		
		if(dialog == null)
		{
			return;
		}			
		
		dialog.SetData(_title, _message, null);
		dialog.SetButtonText( _okText, null );
		dialog.ButtonFunction = (int result) => {
			// Confirming (result 1) sends the player to the Home scene; other results only close
			// the dialog.
			if(result == 1)
			{
				//スクリーンへ戻す
				AppScene _appscene = SceneBase.Instance as AppScene;
				_appscene.ChangeScene("Home");
			}
		};
		dialog.Open();
	}

	/// <summary>
	/// スタミナ回復ダイアログを開く.
	/// わざわざ引数のデリゲートを呼ぶのは、ダイアログを閉じるときに表示元のウィンドウが破壊されているケースがあるから.
	/// </summary>
	/// <param name="_open">Open.</param>
	/// <param name="_close">Close.</param>
	public static void OpenDialogStaminaRecover(System.Action _open = null , System.Action _close = null)
	{
		GameObject parent = SceneBase.Instance.Panel2D();


		StaminaData stamina = RuntimeData.Stamina;
		// When stamina is at or above stamina_max, a plain notice is shown instead of the recovery
		// dialog.
		if(stamina.stamina >= stamina.stamina_max)
		{
			AppDialog dialog = AppDialog.GetDialog(

				AppDialog.EDialogSize.eL ,
				AppDialog.EDialogType.eClose ,
				"NotStaminaRecover" ,
                parent != null ? parent.transform : null
                );

			string title = TextData.GetText("System", 10000);
			string message = TextData.GetText("System", 10021);//スタミナが最大の時はここ
			string buttonText = TextData.GetText("System", 10105);
			
			if(dialog == null)
			{
				return;
			}
			
			// In this branch _open runs only once a dialog exists; when GetDialog returns null,
			// neither callback runs.
			if(_open != null)
			{
				_open();
			}
			
			// _close runs for any button result, since res is not checked.
			dialog.ButtonFunction = (int res) => {
				if(_close != null)
				{
					_close();
				}
			};

			dialog.SetData(title , message , null);
			dialog.SetButtonText( buttonText , null);
			dialog.Open();
		}
		else
		{
			// Here _open runs before the recovery window is fetched.
			if(_open != null)
			{
				_open();
			}
			
			StaminaRecoverDialog window = StaminaRecoverDialog.GetDialog("StaminaRecover"
                , parent != null ? parent.transform : null
                );				

			// Reset is called before SetData, and only _close is handed to the window; _open has
			// already run by this point.
			window.Reset();
			window.SetData( _close );
		}
	}

	public static void LoadVolume()
	{
		// Load must run first so Data holds the saved user settings before the three volumes are
		// copied into SoundPlayer.
		SaveDataAccessor<SDUserData>.Load();
		SDUserData SDuser = SaveDataAccessor<SDUserData>.Data;
		// Each volume is copied straight from the saved user record, with no range check here.
		SoundPlayer.BgmVolume = SDuser.user.bgmVolume;
		SoundPlayer.SeVolume = SDuser.user.seVolume;
		SoundPlayer.VoiceVolume = SDuser.user.voiceVolume;
	}
}

#region Attribute
/// <summary>
/// インスペクタに表示する際の制御（複数同時使用禁止）
/// </summary>
public class AttributeVariable : IEnumerable<AttributeVariable>
{
	// 値を取得する為の関数（Getter）
	public delegate UnityEngine.Object GetTargetObjectFunction();
	// 独自にプロパティを表示する為の関数
	public delegate void DrawPropertyFunction(AttributeVariable variable);
	// 値が正しいかどうかを確認する為の関数
	public delegate bool CheckErrorFunction(AttributeVariable variable);
	// 値の更新が終わった時に行う関数
	public delegate void ReloadReserveFunction();
	// カスタムタイプに対して、エディタ拡張側から独自の処理を行わせるためのデリゲート
	public delegate void CallEditorStaticFunction(string className, string functionName, System.Object[] arguments);
	
	// 変数の名前（表示名とは異なる）
	public string name = string.Empty;
	
	// 変数の名前（PropertyPath形式）
	public string propertyPath = string.Empty;
	
	// AttributeVariableに対するHashtable
	public Dictionary<string, AttributeVariable> children = new Dictionary<string, AttributeVariable>();
	
	// 非表示にするかどうかをチェックする為のインターフェイス
	public IAttributeVisible[] attrVisible = new IAttributeVisible[0];
	
	// 表示する前に呼ばれる関数
	public IAttributeBeforeDrawing[] attrBeforeDrawing = new IAttributeBeforeDrawing[0];
	
	// 表示した後に呼ばれる関数
	public IAttributeAfterDrawing[] attrAfterDrawing = new IAttributeAfterDrawing[0];
	
	// データにエラーがあるかどうかをチェックする為のインターフェイス
	public IAttributeErrorCheck[] attrErrorCheck = new IAttributeErrorCheck[0];
	
	// 切り替え用のGUIContent
	public GUIContent content = new GUIContent();
	
	// Vector3などの内部の要素のうち、
	// １つでも有効な要素を持っていたら表示を有効にする;
	public bool isEnable = true;
	
	// BeforeDrawingなどで使用できるユーザーデータ;
	public Dictionary<string, object> userData = new Dictionary<string, object>();
	
	// --------------------
	// 基本性質
	// --------------------
	
	// ターゲットオブジェクトを取得する為のデリゲート
	public GetTargetObjectFunction getTargetObject = null;
	
	// プロパティを独自に描画するための関数
	public DrawPropertyFunction drawProperty = null;
	
	// エラーを検出するためのデリゲート
	public CheckErrorFunction checkError = null;
	
	// プロパティ更新後に更新する為のデリゲート
	public ReloadReserveFunction reloadReserve = null;
	
	// クラスに属するプロパティに対して、エディタ拡張側から独自の処理を行うためのデリゲート
	public CallEditorStaticFunction callEditorStaticFunction = null;
	
	// プロパティの型
	public Type type = null;
	
	// 先頭であるかどうか
	public bool isTop = false;
	
	//：配列であるかどうか
	public bool isArray = false;
	
	// 配列の要素であるかどうか;
	public bool isElement = false;
	
	// ジェネリック型であるかどうか;
	public bool isGeneric = false;
	
	// ビットフラグ型・フラグメンバーかどうか
	public bool isEnumMask = false;
	
	// 親プロパティ
	public AttributeVariable parent = null;
	
	// ビットフラグ型の場合は各要素名を事前に保持しておく
	public GUIContent[] enumContents = null;
	
	/// <summary>
	/// Grouping attributes found on the member. BeginGroupAttribute and BeginGroupFoldoutAttribute,
	/// defined below, carry the group heading text.
	/// </summary>
	public BeginGroupAttribute attrBeginGroup = null;
	public BeginGroupFoldoutAttribute attrBeginGroupFoldout = null;

	public EndGroupAttribute attrEndGroup = null;
	/// <summary>
	/// Naming, tooltip and replacement-drawing hooks are held one each, unlike the array hooks
	/// above, which start as empty arrays rather than null.
	/// </summary>
	public IAttributeName attrName = null;
	public IAttributeTooltip attrTooltip = null;
	/// <summary>
	/// CallEditorAttribute and CallFunctionAttribute below both implement IAttributeReplaceDrawing,
	/// so either can be stored here.
	/// </summary>
	public IAttributeReplaceDrawing attrReplaceDrawing = null;
	
	// エラーがあるかどうか
	public bool isError = false;
	
	// 明示的なロック
	public bool useLock = false;
	
	// --------------------
	// 内部グローバル変数
	// --------------------
	
	// キャッシュ
	private System.Object cachedValue;
	private bool isCachedValue = false;
	
	// --------------------
	// 基本処理
	// --------------------
	#region Basic
	
	IEnumerator  System.Collections.IEnumerable.GetEnumerator() {
		// The non-generic enumerator forwards to the generic one, so both enumerate the same
		// children.
		return GetEnumerator();
	}

	public AttributeVariable this[string name]{
		get{
			// A missing name returns null rather than throwing, so callers must null-check.
			if(children.ContainsKey(name)) return children[name];
			return null;
		}
	}
	
	public AttributeVariable this[int index]{
		get{
			// Children are keyed by strings, so an index is looked up by its decimal text: index 2
			// finds the child stored under "2". No position in the dictionary is involved.
			if(children.ContainsKey(index.ToString())) return children[index.ToString()];
			return null;
		}
	}
	
	public int Count{
		get{
			// Counts direct children only, not their descendants.
			return children.Count;
		}
	}
	
	public IEnumerator<AttributeVariable> GetEnumerator(){
		// Yields children in the dictionary's enumeration order, which Dictionary does not
		// guarantee to be insertion order.
		foreach (var child in children.Values)
			yield return child;
	}
	
	// 変数格納先
	public UnityEngine.Object instance{
		get{
			return null;
		}
	}
	
	public T[] GetComponents<T>() where T : UnityEngine.Component{
		return new T[0];
	}
	
	public System.Object Value{
		get{
			if(!isCachedValue){
				isCachedValue = true;
			}
			
			return cachedValue;
		}
		set{
		}
	}
	
	// 値を更新する
	public void Update(){
		// キャッシュ済みのフラグを解除する;
		isCachedValue = false;
		
		// 表示用テキストを作成する;
		MakeGUIContent();
		
		if(Value == null){
		}
	}
	
	#endregion
	
	// --------------------
	#region Draw
	
	public void Draw(){
	}
	#endregion
	
	#region Error
	
	// エラーにピックアップされているかどうか
	// 設定値（の全て）にエラーが無いかどうかに係わらず
	// このプロパティ自体がエラーの対象になっているかをチェックします。
	public bool IsError(){
		
		return false;
	}
	#endregion
	
	// --------------------
	// 関数
	// --------------------
	#region Functions
	public void Add(){
	}
	
	public void Remove(){
	}
	
	// 名称を作成する;
	public UnityEngine.GUIContent MakeGUIContent(){	
		return new GUIContent();
	}
	
	// パスから対象のプロパティを検索する;
	public AttributeVariable Find(string path){
		return null;
	}
	
	// 値を返す;
	public System.Object GetValue(){
		return null;
	}
	
	public void Invoke(string name, params object[] args){
	}
	
	public T Invoke<T>(string name, params object[] args){
		return default(T);
	}
	
	public void InvokeEditor(string name, params object[] args){
	}
	
	public void SetDirty(){
	}
	#endregion
}
#endregion

#region PublicAttribute
/// <summary>
/// 表示内容のグループ化の開始
/// </summary>
[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
public class BeginGroupAttribute : System.Attribute{
	public string text;
	/// <summary>
	/// The heading text is optional and stays null when omitted.
	/// </summary>
	public BeginGroupAttribute(string text = null){
		this.text = text;
	}
}

/// <summary>
/// 表示内容のグループ化の開始
/// </summary>
[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
public class BeginGroupFoldoutAttribute : System.Attribute{
	public string text;
    public bool foldout;
    /// <summary>
    /// foldout is false when only the text is given.
    /// </summary>
    public BeginGroupFoldoutAttribute(string text = null , bool foldout = false){
		this.text = text;
        this.foldout = foldout;
    }
}

/// <summary>
/// 表示処理を置き換える
/// </summary>
[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
public class CallEditorAttribute : Attribute , IAttributeReplaceDrawing
{
	public string functionName = string.Empty;
	public object[] arguments;
	
	/// <summary>
	/// With only a name, this constructor wins overload resolution over the params one, and
	/// arguments becomes an empty array rather than null.
	/// </summary>
	public CallEditorAttribute(string functionName){
		this.functionName = functionName;
		this.arguments = new object[]{};
	}
	
	public CallEditorAttribute(string functionName, params object[] arguments){
		this.functionName = functionName;
		// Extra arguments after the name are collected into arguments in the order given.
		this.arguments = arguments;
	}
    
	public bool IsReplace(AttributeVariable variable){
		// This attribute claims the drawing for every variable, whatever its flags.
		return true;
	}

	public void DrawReplace(AttributeVariable variable){
	}
}

/// <summary>
/// 表示処理を置き換える
/// </summary>
[AttributeUsage(AttributeTargets.Class | AttributeTargets.Property | AttributeTargets.Field)]
public class CallFunctionAttribute : Attribute , IAttributeReplaceDrawing
{
	/// <summary>
	/// Unlike the other attributes here, its AttributeUsage also allows it on classes.
	/// </summary>
	public string functionName = string.Empty;
	public bool elementOnly = false;
	public object[] arguments;
	
	/// <summary>
	/// A call with only a name, or a name and flag, binds here rather than to the params overload,
	/// which leaves arguments empty.
	/// </summary>
	public CallFunctionAttribute(string functionName, bool elementOnly = false){
		this.functionName = functionName;
		this.arguments = new object[]{};
		this.elementOnly = elementOnly;
	}
	
	/// <summary>
	/// Passing any extra argument requires elementOnly to be given explicitly, since it comes
	/// before the params list.
	/// </summary>
	public CallFunctionAttribute(string functionName, bool elementOnly, params object[] arguments){
		this.functionName = functionName;
		this.arguments = arguments;
		this.elementOnly = elementOnly;
	}
	
	public bool IsReplace(AttributeVariable variable){
		// With elementOnly set, drawing is replaced only for variables whose isGeneric is false;
		// generic variables are not replaced.
		if(elementOnly){
			return !variable.isGeneric;
		}
		// Without elementOnly, every variable is replaced.
		return true;
	}

	public void DrawReplace(AttributeVariable variable){
	}
}
#endregion
