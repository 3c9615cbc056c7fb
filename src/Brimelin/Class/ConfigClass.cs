/*
 * Serializable shape of the config file: JSON file names keyed by enum name, and game event names
 * mapped to scene names.
 */
namespace Brimelin.Class
{
    /// <summary>
    /// 設定ファイル（Config.json）
    /// </summary>
    [System.Serializable]
    public class ConfigClass
    {
        public JsonDataClass[] JsonList;
        public SceneDataClass[] SceneDataList;
    }

    /// <summary>
    /// JsonEnum の名前とファイル名
    /// </summary>
    [System.Serializable]
    public class JsonDataClass
    {
        public string JsonEnumStr;
        public string FileName;
    }
}
