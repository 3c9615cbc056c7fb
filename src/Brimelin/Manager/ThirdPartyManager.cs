/*
 * Static wrapper around the ad library's banner and rewarded video. The banner is skipped when ads
 * are disabled. The reward coroutine waits for the load, then for the close, before notifying the
 * canvas.
 */
using System;
using System.Collections;
using AdNetwork;

namespace Brimelin.Manager
{
    /// <summary>
    /// 広告（バナー、リワード動画）のマネージャ
    /// </summary>
    public static class ThirdPartyManager
    {
        /// <summary>
        /// バナー表示（広告削除を購入済みなら表示しない）
        /// </summary>
        public static void OnShowAdMobBanner()
        {
            if (DataManager.IsDisableAds) return;
            Banner.Show();
        }

        /// <summary>
        /// バナー非表示
        /// </summary>
        public static void OnHideAdMobBanner()
        {
            Banner.Hide();
        }

        /// <summary>
        /// リワード動画を再生し、最後まで見たら鍵を一つ追加する
        /// </summary>
        /// <param name="onFailed">読み込みに失敗した時の処理</param>
        public static IEnumerator OnPlayAdMobRewardMovie(Action onFailed)
        {
            // Null while loading, then true or false from the load callbacks; the loop polls it
            // once per frame.
            bool? isLoaded = null;
            RewardedVideo.Load(() => isLoaded = true, () => isLoaded = false);
            while (isLoaded == null)
            {
                yield return null;
            }
            if (isLoaded == false)
            {
                onFailed();
                yield break;
            }

            bool isClosed = false;
            // A hint key is added only when the reward callback fires, but the canvas is notified
            // after any close, whether or not that callback fired.
            RewardedVideo.Show(() => DataManager.CurrentHintKeyCount += 1, () => isClosed = true);
            while (!isClosed)
            {
                yield return null;
            }
            GameManager.MainSceneData.CanvasCtrl.OnCallBackRewardAdMovie();
        }
    }
}
