/*
 * Sets up the main scene once it is the active scene. It registers itself and the canvas in the
 * shared MainSceneData and picks the field prefab from the saved field key. It spawns the player
 * and initialises the camera, unless the chosen field does that itself. The spawned field then
 * receives the load-animation hooks, the forwarded trigger events, and any method called by name
 * through OnFieldMethod, which the player and the enemy use to reach field-specific code.
 * m_PreFieldName is static, so it survives from one main scene load to the next.
 */
using System.Collections;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using Brimelin.Base;
using Brimelin.Class;
using Brimelin.Controller.UI;
using Brimelin.Enum;
using Brimelin.Manager;

namespace Brimelin.Controller
{
    /// <summary>
    /// メインシーンコントローラー
    /// 保存されたフィールドとプレイヤーを生成し、フィールドへメソッドとトリガーイベントを渡す
    /// </summary>
    public class MainSceneController : MonoBehaviour
    {
        /// <summary>前回表示したフィールドのプレハブ名</summary>
        private static string m_PreFieldName;

        /// <summary>
        /// The field component on the spawned prefab; it stays null until Start has passed the
        /// wait, which is why the forwarding methods check it.
        /// </summary>
        private BaseFieldMonoBehaviour m_Field;

        public FieldDataClass FieldData { get; private set; }

        private IEnumerator Start()
        {
            // フィールドと同じく、このシーンがアクティブになるまで待機
            while (SceneManager.GetActiveScene() != gameObject.scene)
            {
                yield return null;
            }

            GameManager.MainSceneData.SceneCtrl = this;
            GameManager.MainSceneData.CanvasCtrl = MainCanvasController.I;
            // FieldData is always the saved field's entry, even when the falling field is spawned
            // in its place.
            FieldData = LoadManager.OnGetFieldDataByFieldKey(DataManager.CurrentFieldKey);

            // 落下中に来た時は、落下フィールドを挟んでから保存されたフィールドへ
            string fieldName = PlayerController.CurrentPlayerAnimType == PlayereAnimationEnum.FALLING && m_PreFieldName != "FieldFalling" ? "FieldFalling" : FieldData.PrefabName;
            // Example: arriving while FALLING with "Field3" stored spawns "FieldFalling". The next
            // load, still FALLING, finds "FieldFalling" stored and spawns the saved field's
            // prefab, so the falling field never appears twice in a row.
            m_PreFieldName = fieldName;
            m_Field = Instantiate(LoadManager.OnGetPrefab(PrefabEnum.FIELD, fieldName), Vector3.zero, Quaternion.identity).GetComponent<BaseFieldMonoBehaviour>();

            // 落下フィールドと、プロローグ・エンディング中のフィールド1は自分でプレイヤーとカメラを用意する
            bool isFieldSetup = fieldName == "FieldFalling"
                || FieldData.FieldKey == "1" && (!DataManager.IsField1PrologueEnded || GameManager.CurrentGameEvent == GameEventEnum.ENDING);
            PlayerController player = null;
            // Because && binds tighter than ||, isFieldSetup is true for the falling field, or for
            // field key "1" while its prologue hasn't ended or during ENDING. Only when it is
            // false are the player and camera set up here.
            if (!isFieldSetup)
            {
                // Spawned at the start position for the recorded side; the player's Awake
                // registers it as MainSceneData.PlayerCtrl.
                player = Instantiate(LoadManager.OnGetPrefab(PrefabEnum.CHARACTER, "Player"), GetPlayerStartPosition(), Quaternion.identity).GetComponent<PlayerController>();
                CameraManager.I.OnInitPosition();
                // Set only on this path, where this controller did the player and camera setup.
                SceneLoadManager.IsSceneLoaded = true;
            }

            // Runs before the load animation ends; the callback below runs the field's after-hook
            // first, then the player's.
            m_Field.OnSceneLoadAnimationBefore();
            SceneLoadManager.I.OnSceneLoadAnimationEndCallBack(() =>
            {
                m_Field.OnSceneLoadAnimationAfter();
                // プレイヤーを自分で用意するフィールド（プロローグ・エンディング・落下）ではBGMを始めない
                if (player != null)
                {
                    SoundManager.I.OnPlay(SoundEnum.BGM_MAIN);
                    // The player's touch control is false from spawn until this call turns it on.
                    player.OnSceneLoadAnimationAfter();
                }
            });
        }

        /// <summary>
        /// Maps PlayerController.CurrentPositionType to a start point; CENTER and any unlisted
        /// value fall through to Center.
        /// </summary>
        private Vector3 GetPlayerStartPosition()
        {
            switch (PlayerController.CurrentPositionType)
            {
                case PlayerPositionEnum.RIGHT:
                    return FieldData.PlayerStartPosition.Right;
                case PlayerPositionEnum.LEFT:
                    return FieldData.PlayerStartPosition.Left;
                default:
                    return FieldData.PlayerStartPosition.Center;
            }
        }

        /// <summary>
        /// フィールドに同名のpublicメソッドがあれば呼ぶ
        /// </summary>
        /// <returns>呼んだかどうか</returns>
        public bool OnFieldMethod(string methodName, params object[] args)
        {
            // Type.GetMethod with only a name finds public methods, and throws if the name is
            // overloaded. A missing field or method returns false, so callers can fall back; the
            // player, for example, shows its own notice when OnPopupPlayerNotice is absent.
            MethodInfo method = m_Field == null ? null : m_Field.GetType().GetMethod(methodName);
            if (method == null) return false;
            // The arguments must match the method's parameters in count and type, or Invoke
            // throws; an exception inside the method comes back wrapped in
            // TargetInvocationException.
            method.Invoke(m_Field, args);
            return true;
        }

        public void OnTriggerEventEnter(TriggerEventEnum eventTriggerType, GameObject triggerGO)
        {
            // Trigger events that arrive before the field is spawned are dropped.
            if (m_Field != null) { m_Field.OnTriggerEventEnter(eventTriggerType, triggerGO); }
        }

        public void OnTriggerEventStay(TriggerEventEnum eventTriggerType, GameObject triggerGO)
        {
            if (m_Field != null) { m_Field.OnTriggerEventStay(eventTriggerType, triggerGO); }
        }

        public void OnTriggerEventExit(TriggerEventEnum eventTriggerType, GameObject triggerGO)
        {
            if (m_Field != null) { m_Field.OnTriggerEventExit(eventTriggerType, triggerGO); }
        }
    }
}
