/*
 * Generic singleton base where Awake stores the instance in the static I, so the most recently
 * awakened one wins; a subclass overriding Awake must call base.Awake.
 */
using UnityEngine;

namespace Brimelin.Base
{
    /// <summary>
    /// シングルトンの基底クラス（最後にAwakeしたインスタンスを保持する）
    /// </summary>
    public class BaseSingletonMonoBehaviour<T> : MonoBehaviour where T : MonoBehaviour
    {
        public static T I { get; private set; }

        protected virtual void Awake()
        {
            I = this as T;
        }
    }
}
