/*
 * Serializable settings for each field: the key that identifies it, the prefab to spawn, and start
 * positions for the camera and player.
 */
using UnityEngine;

namespace Brimelin.Class
{
    /// <summary>
    /// フィールドのプレハブ名と初期化位置
    /// </summary>
    [System.Serializable]
    public class FieldDataClass
    {
        public string FieldKey;
        public string PrefabName;
        public PositionClass CameraStartPosition;
        public PositionClass PlayerStartPosition;
    }

    /// <summary>
    /// 入ってきた方向ごとの位置
    /// </summary>
    [System.Serializable]
    public class PositionClass
    {
        /// <summary>
        /// MainSceneController picks Right, Left or Center from the side recorded by the previous
        /// field switcher.
        /// </summary>
        public Vector3 Right;
        public Vector3 Left;
        public Vector3 Center;
    }
}
