/*
 * Serializable pair mapping a game event name to the scene loaded for it.
 */
namespace Brimelin.Class
{
    /// <summary>
    /// ゲームイベントとシーン名
    /// </summary>
    [System.Serializable]
    public class SceneDataClass
    {
        public string GameEventStr;
        public string SceneName;
    }
}
