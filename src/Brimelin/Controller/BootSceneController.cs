/*
 * Boot entry point. Awake turns on DataManager's security mode and keeps this manager object alive
 * across scene loads; Start then switches to the title with a slow fade.
 */
using UnityEngine;
using Brimelin.Enum;
using Brimelin.Manager;

namespace Brimelin.Controller
{
    /// <summary>
    /// 起動シーンコントローラー
    /// マネージャのゲームオブジェクトに付け、シーンをまたいで残してタイトルへ切り替える
    /// </summary>
    public class BootSceneController : MonoBehaviour
    {
        private void Awake()
        {
            DataManager.IsSecurityMode = true;
            DontDestroyOnLoad(gameObject);
        }

        private void Start()
        {
            GameManager.OnSwitchEvent(GameEventEnum.TITLE, SceneSwitchAnimationEnum.FADE_SLOWLY);
        }
    }
}
