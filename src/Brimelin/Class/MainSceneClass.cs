/*
 * Plain holder for the main scene's canvas, player and scene controllers; they are filled in as
 * the scene starts and read through GameManager.MainSceneData.
 */
using Brimelin.Controller;
using Brimelin.Controller.UI;

namespace Brimelin.Class
{
    /// <summary>
    /// メインシーンのコントローラー参照
    /// </summary>
    public class MainSceneClass
    {
        public MainCanvasController CanvasCtrl { get; set; }
        public PlayerController PlayerCtrl { get; set; }
        public MainSceneController SceneCtrl { get; set; }
    }
}
