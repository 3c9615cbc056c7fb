/*
 * Runs the title screen: its buttons stay locked while the scene loads and unlock when
 * SceneLoadManager signals that its load animation has ended. New Game and Load Game only play
 * clips; animation events on those clips do the real work. After New Game, the player either sees
 * a warning (if a prologue was finished) or gets fresh data and goes to MAIN. After Load Game, the
 * game fades to MAIN with the saved data.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

using Brimelin.Base;
using Brimelin.Enum;
using Brimelin.Manager;

namespace Brimelin.Controller.UI
{
    /// <summary>
    /// タイトル画面キャンバスコントローラークラス
    /// </summary>
    public class TitleCanvasController : BaseSingletonMonoBehaviour<TitleCanvasController>
    {
        [SerializeField]
        private Animation UIAnim; // UIアニメーション

        /// <summary>
        /// シーン読み込み時に呼ばれる処理
        /// </summary>
        private void Start()
        {
            // Buttons are locked before the title BGM starts and before the load callback is
            // registered.
            OnSceneLoadBefore();
            SoundManager.I.OnPlay(SoundEnum.BGM_TITLE);
            SceneLoadManager.IsSceneLoaded = true;
            // OnSceneLoadAfter unlocks the buttons once the load animation ends.
            SceneLoadManager.I.OnSceneLoadAnimationEndCallBack(OnSceneLoadAfter);
        }

        /// <summary>
        /// シーン読み込み前に呼ばれる処理
        /// </summary>
        public void OnSceneLoadBefore()
        {
            SwitchUIButtonsInteractable(false);
            // Also stops the DEAD sound effect.
            SoundManager.I.OnStopSE(SoundEnum.DEAD, 0.25f);
        }

        /// <summary>
        /// シーン読み込み後に呼ばれる処理
        /// </summary>
        public void OnSceneLoadAfter()
        {
            SwitchUIButtonsInteractable(true);
        }

        /// <summary>
        /// ニューゲームボタンをクリックした時に呼ばれる処理
        /// </summary>
        public void OnClickNewGame()
        {
            // Unlike Load Game, this does not lock the buttons; AnimNewBtnClickCmp runs when the
            // clip reaches its event.
            UIAnim.Play("Title@NewBtnClick");
        }

        /// <summary>
        /// ロードゲームボタンをクリックした時に呼ばれる処理
        /// </summary>
        public void OnClickLoadGame()
        {
            SwitchUIButtonsInteractable(false);
            UIAnim.Play("Title@LoadBtnClick");
        }

        /// <summary>
        /// データ削除確認で「はい」をクリックした時に呼ばれる処理
        /// </summary>
        public void OnClickDataDeleteYesClick()
        {
            // 全ボタンを操作不可にする
            foreach (Button button in GetComponentsInChildren<Button>())
            {
                button.interactable = false;
            }

            // 新規ゲームデータで初期化してメインへ
            DataManager.OnInitNewGameData();
            SwitchUIButtonsInteractable(false);
            // The BGM is stopped over 2f while the scene fades very slowly to MAIN.
            SoundManager.I.OnStopBGM(2f);
            GameManager.OnSwitchEvent(GameEventEnum.MAIN, SceneSwitchAnimationEnum.FADE_VERY_SLOWLY);
        }

        /// <summary>
        /// データ削除確認で「いいえ」をクリックした時に呼ばれる処理
        /// </summary>
        public void OnClickDataDelteNoClick()
        {
            // Choosing to keep the data only plays the DataKeep clip.
            UIAnim.Play("Title@DataKeep");
        }

        /// <summary>
        /// UIボタンをクリック出来るか切り替える
        /// </summary>
        /// <param name="isEnabled"> クリック出来るか？</param>
        private void SwitchUIButtonsInteractable(bool isEnabled)
        {
            foreach (Button button in GetComponentsInChildren<Button>())
            {
                button.interactable = isEnabled;
            }
        }

        /// <summary>
        /// アニメーションイベント：ニューゲームボタンを押した後の共通処理
        /// </summary>
        private void AnimNewBtnClickCmp()
        {
            // 処理条件
            if (DataManager.IsField1PrologueEnded)
            {
                // Existing progress would be lost, so the warning clip asks first.
                UIAnim.Play("Title@DataWarning");
            }
            else
            {
                // With no prologue finished there is nothing to lose, so the delete-and-start path
                // runs at once.
                OnClickDataDeleteYesClick();
            }
        }

        /// <summary>
        /// アニメーションイベント：ロードゲームボタンを押した後の共通処理
        /// </summary>
        private void AnimLoadBtnClickCmp()
        {
            // Same exit as the new-game path, but without resetting the data.
            SoundManager.I.OnStopBGM(2f);
            GameManager.OnSwitchEvent(GameEventEnum.MAIN, SceneSwitchAnimationEnum.FADE_VERY_SLOWLY);
        }
    }
}
