/*
 * Abstract base for a field prefab. It gives each field shortcuts to the player, scene controller
 * and canvas controller held in GameManager.MainSceneData. It also declares the hooks that
 * MainSceneController calls around the scene load animation and when a trigger event reaches the
 * field.
 */
using UnityEngine;
using Brimelin.Controller;
using Brimelin.Controller.UI;
using Brimelin.Enum;
using Brimelin.Manager;

namespace Brimelin.Base
{
    /// <summary>
    /// フィールドの基底クラス
    /// </summary>
    public abstract class BaseFieldMonoBehaviour : MonoBehaviour
    {
        public PlayerController Player
        {
            get { return GameManager.MainSceneData.PlayerCtrl; }
            // Writes through to the shared MainSceneData, so any code reading
            // GameManager.MainSceneData.PlayerCtrl sees the new player.
            set { GameManager.MainSceneData.PlayerCtrl = value; }
        }

        public MainSceneController Scene
        {
            get { return GameManager.MainSceneData.SceneCtrl; }
        }

        public MainCanvasController Canvas
        {
            get { return GameManager.MainSceneData.CanvasCtrl; }
        }

        /// <summary>
        /// MainSceneController calls this right after spawning the field. OnSceneLoadAnimationAfter
        /// runs later, from the callback fired when the load animation ends.
        /// </summary>
        public abstract void OnSceneLoadAnimationBefore();
        public abstract void OnSceneLoadAnimationAfter();
        public abstract void OnTriggerEventEnter(TriggerEventEnum eventTriggerType, GameObject triggerGO);
        public abstract void OnTriggerEventStay(TriggerEventEnum eventTriggerType, GameObject triggerGO);
        public abstract void OnTriggerEventExit(TriggerEventEnum eventTriggerType, GameObject triggerGO);
    }
}
