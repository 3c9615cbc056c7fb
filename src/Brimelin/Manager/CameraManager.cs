/*
 * Places the main camera and letterboxes it to a fixed aspect. Awake sets a 6.21 orthographic size
 * and a default position, then picks a start position from the static CurrentPositionType. RIGHT,
 * LEFT and CENTER read positions from GameManager's current field data. Start then shrinks the
 * camera viewport so the target aspect fits inside the screen, centred.
 */
using UnityEngine;

using Brimelin.Base;
using Brimelin.Enum;
using Brimelin.Tool;

namespace Brimelin.Manager
{
    /// <summary>
    /// カメラ管理クラス
    /// </summary>
    public class CameraManager : BaseSingletonMonoBehaviour<CameraManager>
    {
        // カメラの初期化位置
        public static CameraPositionEnum CurrentPositionType = CameraPositionEnum.DEFALUT;

        public Camera mainCamera; // カメラのオブジェクト
        /// <summary>
        /// Width and height of the target view; 9 by 9 gives a target ratio of 1.
        /// </summary>
        public Vector2 aspect = new Vector2(9, 9); // ベストな画面サイズ
        public static Vector3 defaultPosition; // 基本の位置

        /// <summary>
        /// ゲームオブジェクトの初期化時に呼ばれる
        /// </summary>
        protected override void Awake()
        {
            base.Awake();
            // 初期化                        
            mainCamera.orthographicSize = 6.21f;
            // The centre y equals the half-height, so the bottom edge of the view is at y = 0
            // (6.21 - 6.21), and z = -10 keeps the camera behind the scene.
            defaultPosition = new Vector3(0, mainCamera.orthographicSize, -10);
            OnInitPosition();
        }

        /// <summary>
        /// 処理開始時に呼ばれる
        /// </summary>
        private void Start()
        {
            // 画面サイズ調整
            InitScreenRate();
            // Hands the aspect back to automatic calculation after the viewport rect has changed.
            mainCamera.ResetAspect();
        }

        /// <summary>
        /// 初期化を行う処理
        /// </summary>
        public void OnInitPosition()
        {
            switch (CurrentPositionType)
            {
                case CameraPositionEnum.DEFALUT:
                    // DEFALUT uses defaultPosition, so Awake has to compute it before
                    // OnInitPosition runs.
                    transform.position = defaultPosition;
                    break;
                case CameraPositionEnum.RIGHT:
                    // Non-default types read from the field data, so it must exist before this
                    // runs.
                    transform.position = GameManager.MainSceneData.SceneCtrl.FieldData.CameraStartPosition.Right;
                    break;
                case CameraPositionEnum.LEFT:
                    transform.position = GameManager.MainSceneData.SceneCtrl.FieldData.CameraStartPosition.Left;
                    break;
                case CameraPositionEnum.CENTER:
                    transform.position = GameManager.MainSceneData.SceneCtrl.FieldData.CameraStartPosition.Center;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// 画面のサイズを調整する処理
        /// </summary>
        private void InitScreenRate()
        {
            // ベストアスペクト比計算
            float targetAspect = aspect.y / aspect.x;

            // 現在のアスペクト比計算
            float windowAspect = (float)Screen.height / Screen.width;

            // 比較
            if (targetAspect > windowAspect)
            {
                // A wider screen is pillarboxed: landscape 1920x1080 gives window 0.5625, so scale
                // is 0.5625/1 = 0.5625, and the rect has x = 0.21875 and width 0.5625.
                float scale = windowAspect / targetAspect;
                mainCamera.rect = new Rect(
                    (1.0f - scale) * 0.5f,
                    0,
                    scale,
                    1
                );
            }
            else
            {
                // A taller screen is letterboxed: portrait 1080x1920 gives window about 1.778, so
                // scale is 0.5625, and the rect has y = 0.21875 and height 0.5625.
                float scale = targetAspect / windowAspect;
                mainCamera.rect = new Rect(
                    0,
                    (1.0f - scale) * 0.5f,
                    1,
                    scale
                );
            }
        }
    }
}
