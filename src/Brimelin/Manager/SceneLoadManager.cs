/*
 * Runs scene changes by loading the next scene additively, making it active and unloading the one
 * it replaces, with an optional black full-screen fade around the load. OnSwitchScene clears
 * IsSwitchAnimationEnded and starts one of two coroutines: the plain path runs LoadSwitchCoreData
 * directly, while the fade path ramps alpha up, loads, waits for the new scene, then ramps alpha
 * back down. OnGUI reads alpha and the flag every frame to draw the overlay, and callbacks passed
 * to OnSceneLoadAnimationEndCallBack poll that same static flag. The scene pair to load and unload
 * comes from GameManager's current and previous game events.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using Brimelin.Class;
using Brimelin.Enum;
using Brimelin.Base;
using System;

namespace Brimelin.Manager
{
    /// <summary>
    /// シーン遷移マネージャ(戻るアクションは無しで)
    /// </summary>
    public class SceneLoadManager : BaseSingletonMonoBehaviour<SceneLoadManager>
    {
        /// <summary>シーン切り替えフラグ</summary>
        public static bool IsSceneLoaded { get; set; }

        /// <summary>シーン切り替え演出フラグ</summary>
        public static bool IsSwitchAnimationEnded { get; set; }

        /// <summary>フェード画像</summary>
        public Texture2D fadeTexture;

        /// <summary>フェード時間</summary>
        private float fadeTime;

        /// <summary>フェードの色深度</summary>
        private float alpha;

        /// <summary>
        /// シーン遷移演出
        /// </summary>
        private void OnGUI()
        {
            // シーン切り替え演出中は全画面使用量でフェード演出を行う
            if (!IsSwitchAnimationEnded)
            {
                // Multiplying black by alpha scales its alpha too, so alpha 0.5 draws (0,0,0,0.5),
                // a half-transparent black layer.
                GUI.color = Color.black * alpha;
                // A lower GUI.depth draws over OnGUI output from scripts with a higher depth, so
                // the overlay stays on top.
                GUI.depth = -1000;
                GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), fadeTexture, ScaleMode.StretchToFill, false, 16f / 9f);
            }
        }

        /// <summary>
        /// シーン演出切り替え
        /// </summary>
        /// <param name="type"></param>
        public void OnSwitchScene(SceneSwitchAnimationEnum type)
        {
            // Without a fade, the flag is set once the load has ended, so waiting callbacks run
            // after the new scene is active.
            if (type == SceneSwitchAnimationEnum.NONE)
            {
                // 演出無し
                IsSwitchAnimationEnded = false;
                // The flag is cleared before the coroutine starts, so callbacks registered right
                // after this call wait for this transition.
                StartCoroutine(I.LoadSwitchCoreDataAndEnd());
            }
            else
            {
                // 演出あり
                IsSwitchAnimationEnded = false;
                StartCoroutine(I.SwitchAnimation(type));
            }
        }

        #region シーン遷移プログラム
        /// <summary>
        /// シーンマネージャー
        /// 演出なしの場合
        /// </summary>
        /// <returns></returns>
        private IEnumerator LoadSwitchCoreData()
        {
            //　ゲームイベント毎に切り替えるシーンが違うので演出を分ける
            switch (GameManager.CurrentGameEvent)
            {
                // Only the listed previous events lead to a load; any other pair loads and unloads
                // nothing, and the coroutine ends at once.
                case GameEventEnum.TITLE:
                    switch (GameManager.PreviousGameEvent)
                    {
                        case GameEventEnum.BOOT:    // BOOT=>TITLE
                            yield return I.LoadScene(GameEventEnum.TITLE);
                            // The unload is started but not awaited, so the transition goes on
                            // while the old scene is being removed.
                            SceneManager.UnloadSceneAsync(LoadManager.OnGetSceneData(GameEventEnum.BOOT).SceneName);
                            break;
                        case GameEventEnum.MAIN:    // MAIN=>TITLE
                        case GameEventEnum.HINT:    // HINT=>TITLE
                        case GameEventEnum.ENDING:  // ENDING=>TITLE
                            yield return I.LoadScene(GameEventEnum.TITLE);
                            // Leaving HINT or ENDING for the title still unloads the MAIN scene,
                            // since ENDING reuses the MAIN scene below.
                            SceneManager.UnloadSceneAsync(LoadManager.OnGetSceneData(GameEventEnum.MAIN).SceneName);
                            break;
                    }
                    break;
                case GameEventEnum.MAIN:
                // ENDING shares this branch, so it loads the same scene as MAIN.
                case GameEventEnum.ENDING:
                    switch (GameManager.PreviousGameEvent)
                    {
                        case GameEventEnum.TITLE:   // TITLE=>MAIN
                            yield return I.LoadScene(GameEventEnum.MAIN);
                            SceneManager.UnloadSceneAsync(LoadManager.OnGetSceneData(GameEventEnum.TITLE).SceneName);
                            break;
                        case GameEventEnum.MAIN:    // MAIN=>MAIN
                            // The old scene handle is taken before loading, because afterwards the
                            // active scene is the new copy with the same name.
                            Scene scene = SceneManager.GetActiveScene();
                            yield return I.LoadScene(GameEventEnum.MAIN);
                            SceneManager.UnloadSceneAsync(scene);
                            break;
                    }
                    break;
            }
        }

        /// <summary>
        /// 演出なしのシーン遷移、終了でフラグを立てる
        /// </summary>
        private IEnumerator LoadSwitchCoreDataAndEnd()
        {
            yield return I.LoadSwitchCoreData();
            IsSwitchAnimationEnded = true;
        }

        /// <summary>
        /// シーン遷移ローディング
        /// TIPS => シーン切り替え
        /// TIPS => ロード半ば終了判定処理
        /// TIPS => 終了判定
        /// </summary>
        /// <param name="loadScene">ロードするシーン</param>
        /// <returns></returns>
        private IEnumerator LoadScene(GameEventEnum loadScene)
        {
            // YieldInstruction を必ず一つ入れる！いれないと落ちる
            yield return null;

            //シーン遷移開始
            AsyncOperation sceneAsync = SceneManager.LoadSceneAsync(LoadManager.OnGetSceneData(loadScene).SceneName, LoadSceneMode.Additive);
            // ロード完了まで待機
            while (!sceneAsync.isDone)
            {
                // Waits one frame at a time until the additive load reports isDone.
                yield return null;
            }

            // One more frame passes after isDone before the scene is made active.
            yield return null;

            //シーン切り替え。
            // The new scene is the last one loaded; by name, MAIN=>MAIN would find the old one first.
            SceneManager.SetActiveScene(SceneManager.GetSceneAt(SceneManager.sceneCount - 1));
        }
        #endregion

        #region シーン遷移演出プログラム クロスフェード
        /// <summary>
        /// シーン演出切り替え
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        private IEnumerator SwitchAnimation(SceneSwitchAnimationEnum type)
        {
            // 1.初期化
            alpha = 0;
            // Step 5 waits for this flag, which only code outside this class can set back to true.
            IsSceneLoaded = false;
            yield return null;
            // 2.演出タイプごとにフェード時間の指定
            switch (type)
            {
                // Types not listed here keep whatever fadeTime the previous transition left.
                case SceneSwitchAnimationEnum.FADE_VERY_SLOWLY:
                    fadeTime = 1.5f;
                    break;
                case SceneSwitchAnimationEnum.FADE_SLOWLY:
                    fadeTime = 0.75f;
                    break;
                case SceneSwitchAnimationEnum.FADE_FAST:
                    fadeTime = 0.25f;
                    break;
            }

            // 3.フェード画像で徐々に見えなくする
            while (alpha < 1)
            {
                // Each frame adds its share of fadeTime, so with FADE_SLOWLY (0.75 s) at 60 fps
                // alpha grows by about 0.022 and reaches 1 after about 45 frames.
                alpha += Time.deltaTime / fadeTime;
                if (alpha > 1)
                {
                    // Clamping keeps the overlay colour in range and ends the loop at exactly 1.
                    alpha = 1;
                }
                // Yielding lets OnGUI draw the new alpha before the next step.
                yield return null;
            }

            // 4.見えなくしたら次シーン起動
            yield return I.LoadSwitchCoreData();

            // 5.次シーンがActiveにならく、フラグが立つまで待機
            while (SceneManager.GetActiveScene().name != LoadManager.OnGetSceneData(GameManager.CurrentGameEvent).SceneName || !IsSceneLoaded)
            {
                // The screen stays fully black until the active scene's name matches the scene for
                // GameManager.CurrentGameEvent and the loaded flag is set.
                yield return null;
            }

            // 6.フェード画像で徐々に見えるようにする
            while (alpha > 0)
            {
                // Fade-in uses the same rate as the fade-out, so both halves take about fadeTime
                // seconds.
                alpha -= Time.deltaTime / fadeTime;
                if (alpha < 0)
                {
                    alpha = 0;
                }
                yield return null;
            }

            // Set only after alpha reaches 0, so waiting callbacks run once the screen is fully
            // visible.
            IsSwitchAnimationEnded = true;
        }

        /// <summary>
        /// シーンが終了したらcallbackする
        /// </summary>
        /// <param name="action"></param>
        public void OnSceneLoadAnimationEndCallBack(Action action)
        {
            // Unity runs a started coroutine up to its first yield at once, so if the flag is
            // already true the action runs before this call returns.
            StartCoroutine(I.SceneLoadAnimationEndCallback(action));
        }

        /// <summary>
        /// シーンが終了したらcallbackする
        /// </summary>
        /// <param name="action"></param>
        /// <returns></returns>
        private IEnumerator SceneLoadAnimationEndCallback(Action action)
        {
            while (true)
            {
                // Polls the static flag once per frame and runs the action a single time.
                if (IsSwitchAnimationEnded)
                {
                    action();
                    action = null;
                    yield break;
                }
                yield return null;
            }
        }
        #endregion
    }
}
