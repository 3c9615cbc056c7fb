/*
 * An enemy that, once started, walks along x toward the current player every frame and resolves
 * the catch once. If the charm is lit or burning, the enemy is marked killed, tells the field and
 * destroys itself; otherwise the player dies.
 */
using UnityEngine;
using Brimelin.Enum;
using Brimelin.Manager;

namespace Brimelin.Enemy
{
    /// <summary>
    /// プレイヤーを横方向に追いかける敵
    /// 追いついたらプレイヤーを倒すが、火のついた御札を持っていれば倒される
    /// </summary>
    public class EnemyController : MonoBehaviour
    {
        [SerializeField]
        private float CatchDistance = 1f; // 追いついたとみなす距離

        private float m_Speed;
        private bool m_IsRunning;

        public void OnStartRunAfterThePlayer(float speed)
        {
            m_Speed = speed;
            m_IsRunning = true;
        }

        public void OnStopRunAfterThePlayer()
        {
            m_IsRunning = false;
        }

        private void Update()
        {
            PlayerController player = GameManager.MainSceneData == null ? null : GameManager.MainSceneData.PlayerCtrl;
            // 同じシーンのプレイヤーだけを追う（切り替え中、残っている前のフィールドの敵は次のプレイヤーを追わない）
            if (!m_IsRunning || player == null || player.gameObject.scene != gameObject.scene) return;

            float distanceX = player.transform.position.x - transform.position.x;
            // The step is capped at the remaining gap, so the enemy never overshoots. Example: gap
            // 3, speed 4, deltaTime 0.5 gives step min(3, 2) = 2, leaving 1, which with
            // CatchDistance 1 counts as caught.
            float step = Mathf.Min(Mathf.Abs(distanceX), m_Speed * Time.deltaTime);
            transform.position += Vector3.right * Mathf.Sign(distanceX) * step;
            if (Mathf.Abs(distanceX) - step > CatchDistance) return;

            // Running stops before either outcome, so the catch is handled only once;
            // OnStartRunAfterThePlayer must be called again to resume.
            m_IsRunning = false;
            if (DataManager.CurrentOfudaStatusType == OfudaStatusEnum.TAKE_FIRE || DataManager.CurrentOfudaStatusType == OfudaStatusEnum.BURNING)
            {
                DataManager.IsEnemyKilled = true;
                GameManager.MainSceneData.SceneCtrl.OnFieldMethod("OnEnemyKilled");
                Destroy(gameObject);
            }
            else
            {
                player.OnDead();
            }
        }
    }
}
