/*
 * Singleton base for main-scene components that also exposes the main scene's current player,
 * read-only, from GameManager.MainSceneData.
 */
using UnityEngine;
using Brimelin.Manager;

namespace Brimelin.Base
{
    /// <summary>
    /// メインシーンのシングルトンの基底クラス
    /// </summary>
    public class BaseMainSceneMonoBehaviour<T> : BaseSingletonMonoBehaviour<T> where T : MonoBehaviour
    {
        protected PlayerController Player
        {
            get { return GameManager.MainSceneData.PlayerCtrl; }
        }
    }
}
