/*
 * Static helpers: editor and Android checks, a transparent white colour, unified touch-or-mouse
 * input from the first touch, stopping the activity indicator, and an in-place shuffle.
 */
using UnityEngine;

namespace Brimelin.Tool
{
    /// <summary>
    /// 汎用処理
    /// </summary>
    public static class Utility
    {
        /// <summary>
        /// タッチ状態（TouchPhase と同じ並び、タッチ無しは None）
        /// </summary>
        public enum TouchInfo
        {
            Began,
            Moved,
            Stationary,
            Ended,
            Canceled,
            None,
        }

        public static bool IsEditor
        {
            get { return Application.isEditor; }
        }

        public static bool IsAndroid
        {
            get { return Application.platform == RuntimePlatform.Android; }
        }

        /// <summary>白の透明</summary>
        public static Color Alpha
        {
            get { return new Color(1f, 1f, 1f, 0f); }
        }

        /// <summary>
        /// 最初のタッチ、無ければマウスの状態
        /// </summary>
        public static TouchInfo GetTouchInfo
        {
            get
            {
                // The cast relies on TouchInfo matching TouchPhase's order, so Began through
                // Canceled map one to one, and None lies past them to mean no input.
                if (Input.touchCount > 0) return (TouchInfo)(int)Input.GetTouch(0).phase;
                // Mouse fallback: the press frame gives Began, the release frame gives Ended, and
                // held frames give Moved, never Stationary.
                if (Input.GetMouseButtonDown(0)) return TouchInfo.Began;
                if (Input.GetMouseButtonUp(0)) return TouchInfo.Ended;
                if (Input.GetMouseButton(0)) return TouchInfo.Moved;
                return TouchInfo.None;
            }
        }

        /// <summary>
        /// 最初のタッチ、無ければマウスの画面位置
        /// </summary>
        public static Vector3 GetTouchPosition
        {
            get { return Input.touchCount > 0 ? (Vector3)Input.GetTouch(0).position : Input.mousePosition; }
        }

        public static void OnIndicatorStop()
        {
            Handheld.StopActivityIndicator();
        }

        /// <summary>
        /// 配列をシャッフルして返す
        /// </summary>
        public static int[] Shuffle(int[] array)
        {
            // Fisher–Yates shuffle: Random.Range with int bounds excludes the maximum, so j lies
            // in 0..i. For length 3, i=2 swaps with one of indices 0–2, then i=1 with 0–1. The
            // array is changed in place and the same reference is returned.
            for (int i = array.Length - 1; i > 0; i--)
            {
                int j = Random.Range(0, i + 1);
                int tmp = array[i];
                array[i] = array[j];
                array[j] = tmp;
            }
            return array;
        }
    }
}
