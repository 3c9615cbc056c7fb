/*
 * Serializable playback settings for one sound (loop, volume and pitch), matched by its enum name.
 */
using UnityEngine;

namespace Brimelin.Class
{
    /// <summary>
    /// サウンド一つ分の設定
    /// </summary>
    [System.Serializable]
    public class SoundClipClass
    {
        public string Enum;
        public string SoundFileName;
        public bool IsLoop;
        public float Volume;
        public float Pitch;
        /// <summary>JSONからは読まず、読み込み後にセットする</summary>
        [System.NonSerialized]
        public AudioClip Clip;
    }
}
