/*
 * Static configuration shared across the game: identifiers, API endpoints, save version, language
 * settings and debug flags. The field initializers run first, and then the static constructor
 * calls init. When release is true, init switches to the production endpoint, changes the save
 * version, turns analytics on and turns both debug flags off.
 */
using UnityEngine;
using System;

public static class Property
{

	//識別ID
	public static string BundleIdentifier = "com.example.enrocket";

	public static bool enBinary = true;
	public static string enIdentifier = "com.example.enrocket";


	//APIURL
	public static String DEVELOPMENT_API_URL = "http://stg.api.example/";
	public static String PRODUCTION_API_URL = "http://api.example/";
	
	public static String SAVE_VERSION = "10011";

	//開発・本番切り替え
	public static bool release = true;

	//言語
	public static SystemLanguage language = SystemLanguage.English;
	public static SystemLanguage targetLanguage = SystemLanguage.English;
	public static int LanguageIndex = 1;

	//GA 解析
	public static bool analytics = false;

	//目視デバッグモード
	public static bool debugMax = false;

	//debug log
	public static bool debugLog = true;

	public static Vector3 screen = new Vector3(480, 800);

	/// <summary>
	/// Starts as the development endpoint; init replaces it when release is true.
	/// </summary>
	public static string ApiUrl = DEVELOPMENT_API_URL;

	static Property()
	{
		init();
	}

	/// <summary>
	/// Appends an underscore to the save version, giving "9999_" after init has run with release
	/// set.
	/// </summary>
	public static string SaveVersion(){
		return SAVE_VERSION + "_";
	}

	//静的データ初期化
	public static void init()
	{
		// Changing release later has no effect unless init is called again.
		if( release){
			SAVE_VERSION = "9999";
			analytics = true;
			debugMax= false;
			debugLog = false;
			ApiUrl = PRODUCTION_API_URL;
			if(enBinary){
				BundleIdentifier = enIdentifier;
			}
			
		}
	}
}
