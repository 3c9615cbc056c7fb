/*
 * Lazily builds static caches over Resources assets: a Config JSON, parsed once, maps JsonEnum
 * values to file names and lists scene data. Text, field data, scene data and sprites fill
 * dictionaries on first use. Dictionary lookups index directly, so an unknown key throws
 * KeyNotFoundException. OnClear drops the text, sprite, JSON-name and scene caches and the config
 * so they reload on next use. Field data and text sprites stay cached.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using System;
using Brimelin.Enum;
using Brimelin.Class;
using UnityEngine.Playables;

namespace Brimelin.Manager{
	[Serializable]
	public class TextSpriteKeyValueClass{
		public string key;
		public UnityEngine.Sprite sprite;
	}

	public class LoadManager
	{
		[SerializeField]
		private TextSpriteKeyValueClass[] TextKeyValSpriteList;

		private static ConfigClass m_ConfigData;
		private static FieldDataClass[] m_FieldDataList;
		private static Dictionary<JsonEnum, string> m_JsonFileNameDic = new Dictionary<JsonEnum, string>();
		private static Dictionary<string, string> m_TextDic = new Dictionary<string, string>();
		private static Dictionary<string, UnityEngine.Sprite> m_SpriteFileNameDic = new Dictionary<string, UnityEngine.Sprite>();
		private static Dictionary<string, UnityEngine.Sprite> m_TextSpriteDic;
		private static Dictionary<GameEventEnum, SceneDataClass> m_SceneDataDic = new Dictionary<GameEventEnum, SceneDataClass>();

		private static Dictionary<string, FieldDataClass> m_FieldDataDic;

		/// <summary>
		/// Parsed from Jsons/Config on first read; OnClear resets it to null so the next read
		/// parses it again.
		/// </summary>
		private static ConfigClass ConfigData{
			get{
				if(m_ConfigData == null){
					string jsonStr = OnGetJsonByFileName("Config");
					m_ConfigData = JsonUtility.FromJson<ConfigClass>(jsonStr);
				}
				return m_ConfigData;
			}
		}

		public static FieldDataClass[] FieldDataList{
			get{
				// An empty list as well as null triggers a reload from the FIELD file.
				if(m_FieldDataList == null || m_FieldDataList.Length <= 0){
					string jsonStr = OnGetJsonByJsonType(JsonEnum.FIELD);
					m_FieldDataList = JsonUtility.FromJson<FieldClass>(jsonStr).FieldList;
				}
				return m_FieldDataList;
			}
		}

		public UnityEngine.Sprite GetTextSprite(string key){
			// The static map is filled from this instance's array; a repeated key makes Add throw,
			// and an empty array leaves the map empty so it is rebuilt on every call.
			if(m_TextSpriteDic == null || m_TextSpriteDic.Count <= 0){
				m_TextSpriteDic = new Dictionary<string, UnityEngine.Sprite>();
				for(int i = 0 ; i < TextKeyValSpriteList.Length ; i++){
					m_TextSpriteDic.Add(TextKeyValSpriteList[i].key,TextKeyValSpriteList[i].sprite);
				}
			}
			return m_TextSpriteDic[key];
		}

		public void OnClear(){
			m_TextDic.Clear();
			m_TextDic = new Dictionary<string, string>();
			m_SpriteFileNameDic.Clear();
			m_SpriteFileNameDic = new Dictionary<string, UnityEngine.Sprite>();
			m_JsonFileNameDic.Clear();
			m_JsonFileNameDic = new Dictionary<JsonEnum, string>();
			m_ConfigData = null;
			m_SceneDataDic.Clear();
			m_SceneDataDic = new Dictionary<GameEventEnum, SceneDataClass>();
		}

		public static string OnGetJsonByJsonType(JsonEnum type){
			// Enum names from the config match case-insensitively; a name that is not a JsonEnum
			// member makes Enum.Parse throw.
			if(m_JsonFileNameDic == null || m_JsonFileNameDic.Count <= 0){
				m_JsonFileNameDic = new Dictionary<JsonEnum, string>();
				for(int i = 0 ; i < ConfigData.JsonList.Length ; i++){
					m_JsonFileNameDic.Add((JsonEnum)System.Enum.Parse(typeof(JsonEnum),ConfigData.JsonList[i].JsonEnumStr,true),ConfigData.JsonList[i].FileName);
				}
			}
			return OnGetJsonByFileName(m_JsonFileNameDic[type]);
		}

		public static string OnGetJsonByFileName(string jsonFileName){
			// The path is relative to a Resources folder without extension; a missing asset leaves
			// txtAsset null, so reading text throws.
			string filePath = "Jsons/" + jsonFileName;
			TextAsset txtAsset = Resources.Load(filePath) as TextAsset;
			return txtAsset.text;
		}

		public static string OnGetHtml(string htmlFileName){
			string filePath = "Htmls/" + htmlFileName;
			TextAsset txtAsset = Resources.Load(filePath) as TextAsset;
			return txtAsset.text;
		}


		public static string OnText(string word, params string[] args){
			string rtnStr = string.Empty;

			// The whole TEXT table reloads whenever the word is missing, so a word absent from the
			// file reloads it and then throws at the lookup below.
			if(!m_TextDic.ContainsKey(word)){
				m_TextDic = new Dictionary<string, string>();
				string[] splitStr = OnGetJsonByJsonType(JsonEnum.TEXT).Split(new char[]{'\n'}, System.StringSplitOptions.RemoveEmptyEntries);
				for(int i = 0 ; i < splitStr.Length ; i++){
					// Each line is key TAB value; empty lines are skipped, a line without a tab
					// throws on index 1, and a repeated key makes Add throw.
					string[] splitStr2 = splitStr[i].Split('\t');
					m_TextDic.Add(splitStr2[0],splitStr2[1]);
				}
			}

			rtnStr = m_TextDic[word];

			// Placeholders follow argument position: text "Score {0}/{1}" with args "5", "9" gives
			// "Score 5/9"; placeholders without an argument stay as written.
			if(0 < args.Length){
				for (int i = 0; i < args.Length; i++){
					rtnStr = rtnStr.Replace("{" + i + "}", args[i]);
				}
			}
			return rtnStr;
		}

		public static UnityEngine.Sprite OnGetSprite(params object[] args){
			string prefabPath = "Textures/";
			string fileName = string.Empty;
			bool isUseCache = false;

			// Arguments alternate key and value: "fileName", "icon", "isUseCache", true loads
			// Textures/icon through the cache. An odd count logs an error and leaves the table
			// empty, so the check below returns null.
			Hashtable hash = new Hashtable(args.Length / 2);
			if (args.Length % 2 != 0) {
				Debug.LogError("Error: Hash requires an even number of arguments!");
			}else{
				for (int i = 0; i < args.Length - 1; i += 2){
					hash.Add(args[i], args[i + 1]);    
				}  
			}

			if (hash.Contains("fileName") && hash["fileName"] is string) {
				fileName = (string)hash["fileName"];
				prefabPath += fileName;
			}else {
				Debug.LogError("PrefabType not Set !!");
				return null;
			}

			if(hash.Contains("isUseCache") && hash["isUseCache"] is bool){
				isUseCache = (bool)hash["isUseCache"];
			}

			if(isUseCache){
				// A sprite that fails to load is cached as null, so later cached calls return null
				// without retrying.
				if(!m_SpriteFileNameDic.ContainsKey(fileName)){
					UnityEngine.Sprite prefab = Resources.Load<UnityEngine.Sprite>(prefabPath);
					m_SpriteFileNameDic.Add(fileName,prefab);
				}
				return m_SpriteFileNameDic[fileName];
			}else{
				return Resources.Load<UnityEngine.Sprite>(prefabPath);
			}
		}

		public static AudioClip OnGetAudioClip(string  fileName){
			string audioPath = "Sounds/" + fileName;
			AudioClip audioClip = Resources.Load<AudioClip>(audioPath);
			return audioClip;
		}

		public static SceneDataClass OnGetSceneData(GameEventEnum eventType){
			if(m_SceneDataDic == null || m_SceneDataDic.Count <= 0){
				m_SceneDataDic = new Dictionary<GameEventEnum, SceneDataClass>();
				for(int i = 0 ; i < ConfigData.SceneDataList.Length ; i++){
					m_SceneDataDic.Add((GameEventEnum)System.Enum.Parse(typeof(GameEventEnum),ConfigData.SceneDataList[i].GameEventStr,true),ConfigData.SceneDataList[i]);
				}
			}
			return m_SceneDataDic[eventType];
		}


		public static GameEventEnum OnGetGameEvent(string sceneName){
			// The first scene whose name matches wins; BOOT is returned when none match.
			GameEventEnum eventType = GameEventEnum.BOOT;
			for(int i = 0 ; i < ConfigData.SceneDataList.Length ; i++){
				if(ConfigData.SceneDataList[i].SceneName == sceneName){
					eventType = (GameEventEnum)System.Enum.Parse(typeof(GameEventEnum),ConfigData.SceneDataList[i].GameEventStr,true);
					break;
				}
			}
			return eventType;
		}


		public static GameObject OnGetPrefab(PrefabEnum prefabType, string prefabName){
			string prefabPath = "Prefabs";
			
			// Other enum values load straight from Prefabs/name; CHARACTER with "Hero" loads
			// Prefabs/Characters/Hero. The cast throws if the asset is not a GameObject.
			switch(prefabType){
			case PrefabEnum.FIELD:
				prefabPath += "/Fields";
				break;
			case PrefabEnum.CHARACTER:
				prefabPath += "/Characters";
				break;
			case PrefabEnum.OBJECT:
				prefabPath += "/Objects";
				break;
			case PrefabEnum.UI:
				prefabPath += "/UIs";
				break;
			}
			
			return (GameObject)Resources.Load(prefabPath + "/" + prefabName);
		}

		public static FieldDataClass OnGetFieldDataByFieldKey(string key){
			// Keyed by FieldKey; two fields with the same key make Add throw.
			if(m_FieldDataDic == null || m_FieldDataDic.Count <= 0){
				m_FieldDataDic = new Dictionary<string, FieldDataClass>();
				for(int i = 0 ; i < FieldDataList.Length ; i++){
					m_FieldDataDic.Add(FieldDataList[i].FieldKey,FieldDataList[i]);
				}
			}
			return m_FieldDataDic[key];
		}


		public static PlayableAsset OnGetPlayableAsset(string assetName){
			string prefabPath = "Timelines";
			return (PlayableAsset)Resources.Load(prefabPath + "/" + assetName);
		}
	}
}
