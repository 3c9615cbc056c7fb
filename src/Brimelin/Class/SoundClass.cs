/*
 * Serializable root of the sound file, holding one entry per sound.
 */
namespace Brimelin.Class
{
    /// <summary>
    /// サウンド設定ファイル（Sound.json）
    /// </summary>
    [System.Serializable]
    public class SoundClass
    {
        public SoundClipClass[] SoundList;
    }
}
