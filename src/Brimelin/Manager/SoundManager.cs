/*
 * Plays and stops sounds described by a JSON sound list, which InitSetup loads once into a static
 * enum-keyed dictionary along with their audio clips. Looping entries count as BGM and play on a
 * single serialized AudioSource with a fade-in, while other entries count as SE and play on a pool
 * of AudioSources added to this GameObject when every existing one is busy. OnFadePlay and
 * OnFadeStop are per-frame volume ramps shared by both kinds. OnPlay calls InitSetup itself, so a
 * play request made before Start still finds the dictionary filled.
 */
using Brimelin.Base;
using Brimelin.Class;
using Brimelin.Enum;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Brimelin.Manager
{
    /// <summary>
    /// ゲームサウンド関係のマネージャ
    /// </summary>
    public class SoundManager : BaseSingletonMonoBehaviour<SoundManager>
    {
        /// <summary>サウンドクリップ辞書 リソースに保存する</summary>
        private static Dictionary<SoundEnum, SoundClipClass> m_SoundDic = new Dictionary<SoundEnum, SoundClipClass>();

        /// <summary>BGM用アタッチ済みオーディオソース</summary>
        [Header("BGM")]
        [SerializeField]
        private AudioSource BGMAudioSource = null;

        /// <summary>SE用アタッチ済みオーディオソースリスト</summary>
        [Header("SE")]
        private List<AudioSource> SEAudioSourceList = null;

        /// <summary>BGMのフェードアウト</summary>
        private Coroutine BGMFadeStopCoroutine = null;

        /// <summary>初期セットアップ したかどうか</summary>
        public static bool IsSetuped = false;

        /// <summary>
        /// BGMのボリュームを初期化
        /// </summary>
        protected override void Awake()
        {
            base.Awake();

            // Starting at zero lets the first BGM request pass the volume-below-target check in
            // OnPlay and fade in from silence.
            BGMAudioSource.volume = 0f;
        }

        /// <summary>
        /// 初期化
        /// </summary>
        private void Start()
        {
            InitSetup();
        }

        /// <summary>
        /// オーディオソース全般の初期化
        /// </summary>
        private void InitSetup()
        {
            // The dictionary and this flag are static, so setup runs only once even if another
            // instance starts later.
            if (IsSetuped) return;

            // SE用オーディオソースリストを初期化
            SEAudioSourceList = new List<AudioSource>();
            // 各サウンド情報を格納
            string json = LoadManager.OnGetJsonByJsonType(JsonEnum.SOUND);
            SoundClass soundJson = JsonUtility.FromJson<SoundClass>(json);
            foreach (SoundClipClass tmpClass in soundJson.SoundList)
            {
                // サウンドクリップリストに格納
                tmpClass.Clip = LoadManager.OnGetAudioClip(tmpClass.SoundFileName);
                // Enum names are parsed ignoring case, and Dictionary.Add throws if two entries
                // map to the same SoundEnum.
                m_SoundDic.Add((SoundEnum)System.Enum.Parse(typeof(SoundEnum), tmpClass.Enum, true), tmpClass);
            }

            IsSetuped = true;
        }

        /// <summary>
        /// フェードインしながら再生
        /// </summary>
        /// <param name="audioSource">対象のオーディオソース</param>
        /// <param name="time">フェード時間</param>
        /// <param name="volume">最終ボリューム</param>
        /// <returns></returns>
        public IEnumerator OnFadePlay(AudioSource audioSource, float time, float volume)
        {
            float deltaTime = 0f;
            audioSource.volume = 0f;
            // Volume rises linearly: with time 1 and volume 0.8, it is 0.4 after 0.5 s; a time of
            // 0 skips the loop and sets the final volume at once.
            while (time > deltaTime)
            {
                deltaTime += Time.deltaTime;
                audioSource.volume = volume * (deltaTime / time);
                yield return null;
            }
            // The last frame can overshoot the elapsed time, so the volume is set to the exact
            // target here.
            audioSource.volume = volume;
        }

        /// <summary>
        /// フェードアウトしながら停止
        /// </summary>
        /// <param name="audioSource">対象のオーディオソース</param>
        /// <param name="time">フェード時間</param>
        /// <returns></returns>
        public IEnumerator OnFadeStop(AudioSource audioSource, float time)
        {
            // The rate comes from the starting volume, so any level reaches zero in about time
            // seconds, e.g. 0.6 over 1 s falls by 0.6 per second.
            float decRatio = audioSource.volume / time;
            while (audioSource.volume > 0f)
            {
                if (audioSource.volume - Time.deltaTime * decRatio >= 0f)
                {
                    audioSource.volume -= Time.deltaTime * decRatio;
                }
                else
                {
                    // Clamps to zero instead of going negative, which also ends the loop.
                    audioSource.volume = 0f;
                }
                yield return null;
            }
            // The source is stopped only after its volume reaches zero.
            audioSource.Stop();
        }

        /// <summary>
        /// サウンド再生
        /// </summary>
        /// <param name="type">サウンドの種類</param>
        /// <param name="fadeTime">BGMのフェード時間</param>
        public void OnPlay(SoundEnum type, float fadeTime = 1f)
        {
            InitSetup();
            SoundClipClass clipClass = m_SoundDic[type];
            // IsLoop decides whether a clip goes to the BGM source or to the SE pool.
            if (clipClass.IsLoop)
            {
                // BGM
                if (BGMAudioSource.volume < clipClass.Volume)
                {
                    // A fade-out still running would stop the new BGM.
                    if (BGMFadeStopCoroutine != null) StopCoroutine(BGMFadeStopCoroutine);
                    BGMAudioSource.clip = clipClass.Clip;
                    BGMAudioSource.pitch = clipClass.Pitch;
                    BGMAudioSource.volume = 0f;
                    BGMAudioSource.loop = clipClass.IsLoop;
                    BGMAudioSource.Play();
                    StartCoroutine(OnFadePlay(BGMAudioSource, fadeTime, clipClass.Volume));
                }
            }
            else
            {
                // SE 再生していないオーディオソースを探す
                AudioSource seSource = null;
                // The loop does not break, so the last idle source in the list is the one reused.
                for (int i = 0; i < SEAudioSourceList.Count; i++)
                {
                    if (!SEAudioSourceList[i].isPlaying)
                    {
                        seSource = SEAudioSourceList[i];
                    }
                }
                // 無ければ追加する
                if (seSource == null)
                {
                    // The pool grows when every source is busy, and nothing here removes sources.
                    seSource = gameObject.AddComponent<AudioSource>();
                    SEAudioSourceList.Add(seSource);
                }
                seSource.clip = clipClass.Clip;
                seSource.pitch = clipClass.Pitch;
                seSource.volume = clipClass.Volume;
                seSource.loop = clipClass.IsLoop;
                seSource.Play();
            }
        }

        /// <summary>
        /// BGMのピッチ変更
        /// </summary>
        /// <param name="pitch"></param>
        public void OnChangeBGMPitch(float pitch)
        {
            BGMAudioSource.pitch = pitch;
        }

        /// <summary>
        /// BGM停止
        /// </summary>
        /// <param name="fadeTime">フェード時間</param>
        public void OnStopBGM(float fadeTime = 1f)
        {
            // The handle is kept so a later BGM OnPlay can cancel this fade before it stops the
            // new track.
            BGMFadeStopCoroutine = StartCoroutine(OnFadeStop(BGMAudioSource, fadeTime));
        }

        /// <summary>
        /// SE停止
        /// </summary>
        /// <param name="type">サウンドの種類</param>
        /// <param name="fadeTime">フェード時間</param>
        public void OnStopSE(SoundEnum type, float fadeTime = 0.25f)
        {
            // Looking up a type that is not in the dictionary throws KeyNotFoundException.
            SoundClipClass clipClass = m_SoundDic[type];
            foreach (AudioSource seSource in SEAudioSourceList)
            {
                // Only the first playing source whose clip name matches is faded.
                if (seSource.isPlaying && seSource.clip.name == clipClass.Clip.name)
                {
                    StartCoroutine(OnFadeStop(seSource, fadeTime));
                    break;
                }
            }
        }
    }
}
