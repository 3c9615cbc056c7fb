/*
 * Runs the main scene's canvas overlays, keyed on GameManager.CurrentGameEvent: on MAIN it
 * destroys the hint panel, on ENDING it spawns the ending panel, and on HINT it spawns the hint
 * panel, each parented under the canvas's first child. That child and both panel references are
 * static, so all instances share them. Awake must run before any panel is spawned. The purchase,
 * tweet and reward-ad callbacks re-enable the buttons and refresh whichever panel the current
 * event shows. The hint button only plays a clip; its animation event switches the game event
 * first and then calls OnSwitchUI, which reads the new event.
 */
using UnityEngine;
using UnityEngine.UI;

using Brimelin.Manager;
using Brimelin.Base;
using Brimelin.Enum;
using Brimelin.Tool;

namespace Brimelin.Controller.UI
{
    /// <summary>
    /// メインキャンバスコントローラー
    /// </summary>
    public class MainCanvasController : BaseMainSceneMonoBehaviour<MainCanvasController>
    {
        /// <summary>
        /// Assigned in Awake to the first child of this transform; the ending and hint panels are
        /// parented under it.
        /// </summary>
        private static Transform content; // キャンバスの処理に必要なコンテントオブジェクト

        [SerializeField]
        private Animation CanvasAnim; // キャンバスのアニメーション

        [SerializeField]
        private Button HintButton; // ヒントボタンのオブジェクト
        [SerializeField]
        private Text HowToText; // 自発的なしゃべりテキスト

        private static GameObject endingGO;
        private static GameObject hintGO;

        /// <summary>
        /// メインキャンバスコントローラーのゲームオブジェクト初期化処理
        /// </summary>
        protected override void Awake()
        {
            base.Awake();

            // コンテントオブジェクトの取得
            content = transform.GetChild(0);
        }

        /// <summary>
        /// 処理開始時に呼ばれる処理
        /// </summary>
        private void Start()
        {
            // Play with its default mode stops only clips on the same layer, so moving the click
            // clip to layer 2 keeps it from stopping clips on layer 0, and the other way round.
            CanvasAnim["HintBtn@Click"].layer = 2;
            // The spoken text starts hidden until OnShowHowToText is called.
            OnHideHowToText();
        }

        private void Update()
        {
        }

        /// <summary>
        /// メインキャンバスの操作ボタンをクリック出来るか切り替える
        /// </summary>
        /// <param name="isEnabled"> クリック出来るか？</param>
        public void OnSwitchEnabledButtons(bool isEnabled)
        {
            // 切り替え対象外タグ以外のボタンのインタラクティブを切り替える
            foreach (Button button in GetComponentsInChildren<Button>())
            {
                // Buttons tagged NonSwitchActiveUI keep their current interactable state whichever
                // value is passed.
                if (string.Equals(button.tag, "NonSwitchActiveUI")) continue;
                button.interactable = isEnabled;
            }
        }

        /// <summary>
        /// メインキャンバス上のUIを切り替える
        /// </summary>
        public void OnSwitchUI()
        {
            switch (GameManager.CurrentGameEvent)
            {
                case GameEventEnum.MAIN:
                    // Unity's overloaded null check treats a destroyed object as null, so later
                    // hintGO != null checks skip the destroyed panel.
                    if (hintGO != null) { Destroy(hintGO); }
                    break;
                case GameEventEnum.ENDING:
                    OnInitEndingUI();
                    break;
                case GameEventEnum.HINT:
                    // The hint panel is built in a coroutine so that one frame passes between
                    // editing the prefab and instantiating it.
                    StartCoroutine(InitHintUI());
                    break;
            }
        }

        /// <summary>
        /// アイテム購入後に呼ばれる処理
        /// </summary>
        public void OnCallBackIAP()
        {
            switch (GameManager.CurrentGameEvent)
            {
                case GameEventEnum.MAIN:
                    break;
                case GameEventEnum.ENDING:
                    // ENDING: every switchable button becomes clickable again, then the ending
                    // panel, if one was spawned, redraws.
                    OnSwitchEnabledButtons(true);
                    if (endingGO != null) { endingGO.GetComponent<EndingUIController>().OnRefreshUI(); }
                    break;
                case GameEventEnum.HINT:
                    // HINT: the hint button first gets its clickable look and draw order back,
                    // then the other buttons are re-enabled and the hint panel refreshes.
                    GameManager.MainSceneData.CanvasCtrl.OnSwitchHintButtonClickEnabled(true);
                    OnSwitchEnabledButtons(true);
                    if (hintGO != null) { hintGO.GetComponent<HintUIController>().OnRefreshUI(true); }
                    break;
            }
        }

        /// <summary>
        /// ツイート後に呼ばれる処理
        /// </summary>
        public void OnCallBackTweet()
        {
            // Each event is handled the same way as in OnCallBackIAP.
            switch (GameManager.CurrentGameEvent)
            {
                case GameEventEnum.MAIN:
                    break;
                case GameEventEnum.ENDING:
                    OnSwitchEnabledButtons(true);
                    if (endingGO != null) { endingGO.GetComponent<EndingUIController>().OnRefreshUI(); }
                    break;
                case GameEventEnum.HINT:
                    GameManager.MainSceneData.CanvasCtrl.OnSwitchHintButtonClickEnabled(true);
                    OnSwitchEnabledButtons(true);
                    if (hintGO != null) { hintGO.GetComponent<HintUIController>().OnRefreshUI(true); }
                    break;
            }
        }

        /// <summary>
        /// リワード広告の動画視聴後に呼ばれる処理
        /// </summary>
        public void OnCallBackRewardAdMovie()
        {
            switch (GameManager.CurrentGameEvent)
            {
                case GameEventEnum.MAIN:
                    break;
                case GameEventEnum.ENDING:
                    break;
                // Only HINT reacts here, and it hands the reward to the hint panel's own callback
                // instead of calling OnRefreshUI.
                case GameEventEnum.HINT:
                    OnSwitchEnabledButtons(true);
                    if (hintGO != null) { hintGO.GetComponent<HintUIController>().OnCallBackRewardAdMovie(); }
                    break;
            }
        }

        /// <summary>
        /// ヒントボタンをクリック出来るか切り替える
        /// </summary>
        /// <param name="isClickEnabled"></param>
        public void OnSwitchHintButtonClickEnabled(bool isClickEnabled)
        {
            if (isClickEnabled)
            {
                // When clickable, the label is white with a black outline, and the button moves to
                // the last sibling so it draws above its siblings.
                HintButton.transform.GetChild(0).GetComponent<Text>().color = Color.white;
                HintButton.transform.GetChild(0).GetComponent<Outline>().effectColor = Color.black;
                HintButton.transform.SetAsLastSibling();
            }
            else
            {
                // When not clickable, the label is dimmed and the button moves to the first
                // sibling so its siblings draw over it; Color * float scales all four channels, so
                // the outline becomes black with alpha 0.4.
                HintButton.transform.GetChild(0).GetComponent<Text>().color = Utility.Alpha + Color.black * 0.4f;
                HintButton.transform.GetChild(0).GetComponent<Outline>().effectColor = Color.black * 0.4f;
                HintButton.transform.SetAsFirstSibling();
            }

            // クリック出来るか切り替える
            HintButton.interactable = isClickEnabled;
        }

        /// <summary>
        /// 自発的なしゃべりテキスト表示処理
        /// </summary>
        /// <param name="howToStr"> 表示文字列 </param>
        public void OnShowHowToText(string howToStr)
        {
            HowToText.text = howToStr;
            // The colour is reset before the show clip plays, so each showing starts from the same
            // value.
            HowToText.color = Utility.Alpha;
            HowToText.GetComponent<Animation>().Play("HowTo@Show");
        }

        /// <summary>
        /// 自発的なしゃべりテキスト非表示処理
        /// </summary>
        public void OnHideHowToText()
        {
            // The clip is stopped first so it can't go on writing the colour or state set on the
            // next lines.
            HowToText.GetComponent<Animation>().Stop();
            HowToText.color = Utility.Alpha;
            HowToText.enabled = false;
        }

        /// <summary>
        /// ヒントUIボタンをクリックした時に呼ばれる処理
        /// </summary>
        public void OnClickHintUIButton()
        {
            // 処理条件
            if (GameManager.CurrentGameEvent != GameEventEnum.ENDING
                && Player != null && PlayerController.CurrentPlayerAnimType != PlayereAnimationEnum.FALLING)
            {
                // This only plays the click clip; the event switch happens in AnimHintUIShowEvent,
                // which checks the same conditions again because they can change while the clip
                // runs.
                CanvasAnim.Play("HintBtn@Click");
            }
        }

        /// <summary>
        /// エンディングUIの初期化を行う処理
        /// </summary>
        private void OnInitEndingUI()
        {
            // A new ending panel is instantiated on each call; passing false to SetParent keeps
            // its local layout relative to content.
            endingGO = Instantiate(LoadManager.OnGetPrefab(PrefabEnum.UI, "Ending"), Vector3.zero, Quaternion.identity);
            endingGO.transform.SetParent(content, false);
            endingGO.GetComponent<EndingUIController>().OnInitUI();
        }

        /// <summary>
        /// ヒントUIの初期化を行う処理
        /// </summary>
        private System.Collections.IEnumerator InitHintUI()
        {
            GameObject prefabGO = LoadManager.OnGetPrefab(PrefabEnum.UI, "Hint");
            // This edits the loaded prefab, not an instance: its first child's Image is made fully
            // transparent.
            prefabGO.transform.GetChild(0).GetComponent<Image>().color = Color.clear;
            foreach (var item in prefabGO.GetComponentsInChildren<Text>())
            {
                // Color.black * a is (0,0,0,a), so subtracting it keeps RGB and sets alpha to
                // zero; for example, alpha 0.8 becomes 0.8 - 0.8 = 0.
                item.color -= Color.black * item.color.a;
            }
            yield return null;

            // The instance copies the faded prefab, so the panel starts invisible.
            hintGO = Instantiate(prefabGO, Vector3.zero, Quaternion.identity);
            hintGO.transform.SetParent(content, false);
            // OnInitUI is called only after parenting, so the panel sits under content when it
            // sets itself up.
            hintGO.GetComponent<HintUIController>().OnInitUI();
        }

        /// <summary>
        /// ヒントUI表示アニメーションイベント
        /// </summary>
        private void AnimHintUIShowEvent()
        {
            if (GameManager.CurrentGameEvent != GameEventEnum.ENDING
                && Player != null && PlayerController.CurrentPlayerAnimType != PlayereAnimationEnum.FALLING)
            {
                // Flips between MAIN and HINT with no switch animation; ENDING is excluded by the
                // guard.
                GameManager.OnSwitchEvent(
                    GameManager.CurrentGameEvent == GameEventEnum.MAIN ? GameEventEnum.HINT : GameEventEnum.MAIN
                    , SceneSwitchAnimationEnum.NONE);

                // This reads the event after the switch, so touch control is on only when the
                // switch led back to MAIN.
                Player.IsTouchControllEnabled = GameManager.CurrentGameEvent == GameEventEnum.MAIN;
                // The UI follows the new event, spawning the hint panel or destroying it.
                OnSwitchUI();
            }
        }
    }
}
