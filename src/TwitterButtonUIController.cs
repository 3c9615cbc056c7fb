/*
 * Posts a share tweet from the hint or ending screen. OnClickTweet stores the compose handler that
 * fits the current event in ComposeEvent, then starts a Twitter login. When the login succeeds,
 * the stored handler is run. A hint tweet that succeeds grants one hint key once. An ending tweet
 * that succeeds shows a thank-you dialog. Each failure, cancel and finish path calls back into the
 * main canvas controller so it re-enables its buttons.
 */
using UnityEngine;
using Brimelin.Manager;
using Brimelin.Enum;
using Brimelin.Tool;
using TwitterKit.Unity;
public class TwitterButtonUIController : MonoBehaviour
{
    /// <summary>
    /// Set by OnClickTweet before each login and read in LoginCompleteWithCompose.
    /// </summary>
    private System.Action<TwitterSession> ComposeEvent;

    void Start()
    {
    }

    private void OnClickStartLogin()
    {
        Twitter.Init();
        // On login failure the tweet callback still runs, so the canvas doesn't stay locked.
        Twitter.LogIn(LoginCompleteWithCompose, (error) =>
        {
            GameManager.MainSceneData.CanvasCtrl.OnCallBackTweet();
        });
    }

    public void LoginCompleteWithEmail(TwitterSession session)
    {
        Twitter.RequestEmail(session, RequestEmailComplete, (error) =>
        {
            Debug.Log(error.message);
            GameManager.MainSceneData.CanvasCtrl.OnCallBackTweet();
        });
    }

    public void RequestEmailComplete(string email)
    {
        // The email string is not used; the stored session continues into compose.
        LoginCompleteWithCompose(Twitter.Session);
    }

    public void LoginCompleteWithCompose(TwitterSession session)
    {
        // With no handler stored, a successful login composes nothing.
        if (ComposeEvent != null)
            ComposeEvent(session);
    }

    private void EndingTweetComposeEvent(TwitterSession session)
    {
        string imagePath = "file://" + Application.persistentDataPath + "/share_image.png";

        // ここから文字数カウントが始まります
        string text =
        "これ独創的でおもしろい😻\n" +
        "\n" +
        "よくわからないけど\n" +
        "なんか凄い🙀‼️‼️\n" +
        "\n" +
        "『" + " 迷ぃ猫、母猫ヲ捜ス旅 " + "』\n" +
        "iOS:https://store.example/ios/app\n" +
        "Android:https://store.example/android/app";
        string[] hashtags = new string[] {
            "#迷ぃ猫"
        };

        // ここまで

        Twitter.Compose(session, imagePath, text, hashtags, (tweetId) =>
        {
            Debug.Log("Tweet Success, tweetId=" + tweetId);

            // 通知
            DialogManager.Instance.SetLabel("Ok", "No", "Close");
            DialogManager.Instance.ShowSubmitDialog(
                "応援ありがとうございます！",
                "次回作にご期待ください。",
                (isSubmit) =>
                {
                    // Whichever button is pressed, OnCallBackIAP runs; in ENDING it re-enables the
                    // buttons and refreshes the panel just as OnCallBackTweet does.
                    GameManager.MainSceneData.CanvasCtrl.OnCallBackIAP();
                });
        }, (error) =>
        {
            Debug.Log("Tweet Failed : " + error.message);
            GameManager.MainSceneData.CanvasCtrl.OnCallBackTweet();
        }, () =>
        {
            Debug.Log("Tweet Cancel.");
            GameManager.MainSceneData.CanvasCtrl.OnCallBackTweet();
        });
    }

    private void HintTweetComposeEvent(TwitterSession session)
    {
        string imagePath = "file://" + Application.persistentDataPath + "/share_image.png";

        // ここから文字数カウントが始まります
        string text =
        "これ独創的でおもしろい😻\n" +
        "\n" +
        "よくわからないけど\n" +
        "なんか凄い🙀‼️‼️\n" +
        "\n" +
        "『" + " 迷ぃ猫、母猫ヲ捜ス旅 " + "』\n" +
        "iOS:https://store.example/ios/app\n" +
        "Android:https://store.example/android/app";
        string[] hashtags = new string[] {
            "#迷ぃ猫"
        };

        // ここまで

        Twitter.Compose(session, imagePath, text, hashtags, (tweetId) =>
        {
            Debug.Log("Tweet Success, tweetId=" + tweetId);
            // サプライズへの扉を獲得
            DataManager.CurrentHintKeyCount++;
            DataManager.IsGettedKeyByTweet = true;
            // Also refreshes the hint panel so it shows the new key count.
            GameManager.MainSceneData.CanvasCtrl.OnCallBackTweet();

        }, (error) =>
        {
            Debug.Log("Tweet Failed : " + error.message);
            GameManager.MainSceneData.CanvasCtrl.OnCallBackTweet();
        }, () =>
        {
            Debug.Log("Tweet Cancel.");
            GameManager.MainSceneData.CanvasCtrl.OnCallBackTweet();
        });
    }

    public void OnClickTweet()
    {
        switch (GameManager.CurrentGameEvent)
        {
            case GameEventEnum.HINT:
                {
                    // ツイートで鍵を取得済みなら何もしない
                    if (DataManager.IsGettedKeyByTweet) return;
                    GetComponent<Animation>().Play("BtnClick");
                    ComposeEvent = HintTweetComposeEvent;
                }
                break;
            case GameEventEnum.ENDING:
                {
                    GetComponent<Animation>().Play("BtnClick");
                    ComposeEvent = EndingTweetComposeEvent;
                }
                break;
        }
        // For events other than HINT or ENDING, ComposeEvent keeps the handler it last held.
        OnClickStartLogin();
    }

}
