/*
 * Ending screen UI. It plays its opening animation, keeps the support buttons usable only until
 * the support purchase is recorded, and returns to the title when its title button is clicked.
 */
using UnityEngine;
using UnityEngine.UI;

using Brimelin.Enum;
using Brimelin.Manager;

namespace Brimelin.Controller.UI
{
    /// <summary>
    /// エンディングUIコントローラー
    /// </summary>
    public class EndingUIController : MonoBehaviour
    {
        [SerializeField]
        private Button[] FundraisingButtons = null; // 応援（課金）ボタン

        /// <summary>
        /// エンディングUIを開く
        /// </summary>
        public void OnInitUI()
        {
            // Expects an Animation component holding an "EndingUI@In" clip on the same object.
            GetComponent<Animation>().Play("EndingUI@In");
            OnRefreshUI();
        }

        /// <summary>
        /// 応援ボタンを購入済みかどうかで切り替える
        /// </summary>
        public void OnRefreshUI()
        {
            foreach (Button button in FundraisingButtons)
            {
                button.interactable = !DataManager.IsFundraisingBought;
                if (DataManager.IsFundraisingBought)
                {
                    // The button's label is taken to be the Text on its first child; emptied and
                    // non-interactable, a bought button shows blank.
                    button.transform.GetChild(0).GetComponent<Text>().text = string.Empty;
                }
            }
        }

        /// <summary>
        /// タイトルボタンをクリックした時に呼ばれる処理
        /// </summary>
        public void OnClickTitle(Animation btnAnim)
        {
            btnAnim.Play("BtnClick");
            // Canvas buttons are switched off first, so no further press reaches the canvas while
            // the fade to the title runs.
            GameManager.MainSceneData.CanvasCtrl.OnSwitchEnabledButtons(false);
            GameManager.OnSwitchEvent(GameEventEnum.TITLE, SceneSwitchAnimationEnum.FADE_SLOWLY);
        }
    }
}
