/*
 * Device helper; the middle vibration is the platform's default vibration from Handheld.Vibrate.
 */
using UnityEngine;

namespace Brimelin.Tool
{
    /// <summary>
    /// 端末の機能
    /// </summary>
    public static class NativePlugin
    {
        public static void OnMiddleVibrate()
        {
            Handheld.Vibrate();
        }
    }
}
