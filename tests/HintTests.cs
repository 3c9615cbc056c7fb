/*
 * Plays the hint screen end to end in a loaded field. It covers opening and closing it, spending
 * keys on hints that depend on saved progress, and earning keys by rewarded ad or a one-time
 * tweet. It also covers purchases, which fail unless StoreController.ApproveNextPurchaseForTest is
 * called first, restoring purchases, and the confirmation that leads back to the title. Buttons
 * are clicked by name, and the engine is run for fixed seconds so animations unlock buttons before
 * the next step. Pop-up dialogs are answered through DialogManager.
 */
using System.Linq;
using AdNetwork;
using Brimelin.Controller.UI;
using Brimelin.Enum;
using Brimelin.Manager;
using TwitterKit.Unity;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class HintTests : GameTest
    {
        /// <summary>
        /// Reads the label as the Text on the first child of the named button.
        /// </summary>
        private static string Label(string button) { return Game.Find<Button>(button).transform.GetChild(0).GetComponent<Text>().text; }

        private static bool Interactable(string button) { return Game.Find<Button>(button).interactable; }

        /// <summary>Opens the hint screen and waits for its intro to unlock the buttons.</summary>
        private static void OpenHint()
        {
            Game.Click("HintButton");
            // One second covers the intro; the first test sees the buttons locked at 0.2 s and
            // free by 0.7 s.
            Engine.Run(1f);
            Assert.Equal(GameEventEnum.HINT, GameManager.CurrentGameEvent);
        }

        private static void Answer(string title, bool isSubmit = true)
        {
            // Checks that a dialog is open with the expected title, picks submit or cancel, and
            // runs 0.6 s so it can close before the next assert.
            Assert.True(DialogManager.Instance.IsOpen);
            Assert.Equal(title, DialogManager.Instance.Title);
            DialogManager.Instance.Answer(isSubmit);
            Engine.Run(0.6f);
        }

        [Fact]
        public void TheHintScreenOpensAndClosesWithTheHintButton()
        {
            Game.LoadIn("2");
            Game.Click("HintButton");
            Engine.Run(0.2f);
            Assert.Equal(GameEventEnum.HINT, GameManager.CurrentGameEvent);
            // While the hint screen is open the player loses touch control, and gets it back when
            // the screen closes.
            Assert.False(Player.IsTouchControllEnabled);
            var hint = Engine.FindAll<HintUIController>().Single();
            Assert.Equal("Content", hint.transform.parent.name);
            Assert.False(Interactable("GetKeyByMovieButton"));
            Engine.Run(0.5f);
            Assert.True(Interactable("GetKeyByMovieButton"));

            Game.Click("DeveloperButton");
            // The developer button opens the account through the twitter URL scheme rather than a
            // web link.
            Assert.Equal("twitter://user?screen_name=SampleDeveloper", Application.LastOpenedURL);
            Game.Click("HintButton");
            Engine.Run(0.5f);
            Assert.Equal(GameEventEnum.MAIN, GameManager.CurrentGameEvent);
            Assert.True(Player.IsTouchControllEnabled);
            Assert.Empty(Engine.FindAll<HintUIController>());

            // Not while falling.
            Player.OnStartFallingPlayer(0f);
            Game.Click("HintButton");
            Engine.Run(0.5f);
            // The hint button is refused while the player falls, so the event stays MAIN.
            Assert.Equal(GameEventEnum.MAIN, GameManager.CurrentGameEvent);
        }

        [Theory]
        [InlineData("4", false, "母猫を急いで追いかけて!!", "母猫を急いで追いかけて!!")]
        [InlineData("4", true, "外に咲いている花(手)を\n\nもう一度戻って確認してみよう", "落ちる穴と指の本数には\n\n関係性があるようだ")]
        [InlineData("7", false, "座布団の上でジャンプしてみよう", "壁の絵はパズルになっている")]
        public void AKeySpentShowsTheHintForTheSavedProgressAndNoKeyRefuses(string field, bool floorBroken, string first, string second)
        {
            // The callback runs after boot and before the load. The field is entered with two keys
            // and, for field 4, with the floor state that selects the hint set.
            Game.LoadIn(field, () => { DataManager.IsField4BreakedFloor = floorBroken; DataManager.CurrentHintKeyCount = 2; });
            var texts = new string[2];
            for (int i = 0; i < 2; i++)
            {
                OpenHint();
                Game.Click("GetHintByKeyButton");
                // Spending a key lowers the count at once and locks the hint button until the 1.6
                // s reveal ends. The ad button stays locked while the hint is shown.
                Assert.Equal(1 - i, DataManager.CurrentHintKeyCount);
                Assert.False(Interactable("HintButton"));
                Engine.Run(1.6f);
                texts[i] = Game.Find<Text>("HintText").text;
                Assert.Equal((1 - i).ToString(), Game.Find<Text>("KeyCountValue").text);
                Assert.True(Interactable("HintButton"));
                Assert.False(Interactable("GetKeyByMovieButton"));
                Game.Click("HintButton");
                Engine.Run(0.5f);
            }
            // Field 4 with its floor intact repeats the same hint; with the floor broken, and in
            // field 7, the second key gives the next hint.
            Assert.Equal(new[] { first, second }, texts);

            // With no key the label is greyed, and a click does nothing.
            OpenHint();
            // An alpha of 0.4, compared to three decimals, marks the greyed label when no key is
            // left.
            Assert.Equal(0.4f, Game.Find<Button>("GetHintByKeyButton").transform.GetChild(0).GetComponent<Text>().color.a, 3);
            Game.Click("GetHintByKeyButton");
            Engine.Run(1.6f);
            Assert.True(Interactable("GetKeyByMovieButton"));
            Assert.Equal(0, DataManager.CurrentHintKeyCount);
            // HintText stays empty and the ad button stays free, since no hint was revealed.
            Assert.Equal(string.Empty, Game.Find<Text>("HintText").text);
        }

        [Fact]
        public void TheRewardedAdGivesAKeyAndItsFailureTellsSo()
        {
            Game.LoadIn("2");
            OpenHint();
            Game.Click("GetKeyByMovieButton");
            Engine.Run(0.6f);
            Assert.Equal(1, DataManager.CurrentHintKeyCount);
            Assert.Equal("1", Game.Find<Text>("KeyCountValue").text);
            Assert.True(Interactable("GetHintByKeyButton"));

            // LoadFails makes the ad load fail. The button locks during the attempt, and the
            // failure dialog appears without a key being given.
            RewardedVideo.LoadFails = true;
            Game.Click("GetKeyByMovieButton");
            Assert.False(Interactable("GetKeyByMovieButton"));
            Answer("動画の再生に失敗");
            Assert.Equal(1, DataManager.CurrentHintKeyCount);
            Assert.True(Interactable("GetKeyByMovieButton"));
        }

        [Fact]
        public void ATweetGivesAKeyOnlyOnce()
        {
            Game.LoadIn("2");
            OpenHint();
            Game.Click("GetKeyByTweetButton");
            Engine.Run(0.6f);
            Assert.Contains("迷ぃ猫、母猫ヲ捜ス旅", Twitter.LastText);
            Assert.Equal(new[] { "#迷ぃ猫" }, Twitter.LastHashtags);
            Assert.Equal(1, DataManager.CurrentHintKeyCount);
            Assert.True(DataManager.IsGettedKeyByTweet);
            Assert.False(Interactable("GetKeyByTweetButton"));

            // With LastText cleared, a direct second call that posts nothing shows the tweet
            // reward is refused once IsGettedKeyByTweet is set.
            Twitter.LastText = null;
            Game.Find<TwitterButtonUIController>("GetKeyByTweetButton").OnClickTweet();
            Assert.Null(Twitter.LastText);
            Assert.Equal(1, DataManager.CurrentHintKeyCount);
        }

        [Fact]
        public void PurchasesAreDeclinedUnlessApprovedAndThenGiveKeysRemoveAdsOrMarkTheSupport()
        {
            Game.LoadIn("5_5_1");
            // Field 5_5_1 shows the banner when ads are not removed.
            Assert.True(Banner.IsShown);
            OpenHint();
            // Prices come with rich-text size tags after the number.
            Assert.StartsWith("『120<size=90>円", Label("BuyKeysButton"));
            Assert.StartsWith("『250<size=60>円", Label("RemoveAdButton"));
            Game.Click("BuyKeysButton");
            Answer("購入に失敗しました。");
            Game.Click("RemoveAdButton");
            Answer("購入に失敗しました。");
            Assert.Equal(0, DataManager.CurrentHintKeyCount);
            Assert.False(DataManager.IsDisableAds || DataManager.IsFundraisingBought);
            Assert.True(Interactable("BuyKeysButton"));

            // Each approval covers one purchase only, so it is set again before every buy.
            StoreController.ApproveNextPurchaseForTest();
            Game.Click("BuyKeysButton");
            Answer("ご購入ありがとうございます！");
            // A key pack adds three keys to the zero held, and the label follows.
            Assert.Equal(3, DataManager.CurrentHintKeyCount);
            Assert.Equal("3", Game.Find<Text>("KeyCountValue").text);
            StoreController.ApproveNextPurchaseForTest();
            Game.Click("RemoveAdButton");
            Answer("ご購入ありがとうございます！");
            Assert.True(DataManager.IsDisableAds);
            Assert.False(Interactable("RemoveAdButton"));
            Assert.False(DataManager.IsFundraisingBought);
            StoreController.ApproveNextPurchaseForTest();
            // purchase_2 is bought by id through IAPManager and only sets the support flag.
            IAPManager.I.OnBuy("purchase_2");
            Assert.True(DataManager.IsFundraisingBought);

            Banner.Hide();
            // With ads removed, running the field's after-load step again leaves the hidden banner
            // hidden.
            Engine.FindAll<Field5_5_1Controller>().Single().OnSceneLoadAnimationAfter();
            Assert.False(Banner.IsShown);
        }

        [Fact]
        public void RestoreWithNoReceiptsChangesNothing()
        {
            Game.LoadIn("2");
            OpenHint();
            Game.Click("RestoreButton");
            // Restore locks the hint button until its dialog is answered. With no receipts, no
            // flag changes.
            Assert.False(Interactable("HintButton"));
            Answer("復元に成功しました。");
            Assert.False(DataManager.IsDisableAds || DataManager.IsFundraisingBought);
            Assert.True(Interactable("HintButton"));
            Assert.True(Interactable("RestoreButton"));
        }

        [Fact]
        public void IAPButtonsShowTheirBoughtState()
        {
            Game.LoadIn("2", () => DataManager.IsDisableAds = true);
            OpenHint();
            // A bought ad removal changes the label and locks its button, while keys can still be
            // bought.
            Assert.Equal("『広告削除済<size=60>み</size>』", Label("RemoveAdButton"));
            Assert.False(Interactable("RemoveAdButton"));
            Assert.True(Interactable("BuyKeysButton"));
        }

        [Fact]
        public void TheTitleButtonAsksAndGoesBackToTheTitleOnYes()
        {
            Game.LoadIn("2");
            OpenHint();
            Game.Click("TitleButton");
            Assert.Equal(new[] { "はい", "いいえ" }, DialogManager.Instance.Labels);
            // Answering no keeps the hint screen open and unlocks the title button again.
            Answer("タイトルへ戻りますか？", false);
            Assert.Equal(GameEventEnum.HINT, GameManager.CurrentGameEvent);
            Assert.True(Interactable("TitleButton"));

            Game.Click("TitleButton");
            Answer("タイトルへ戻りますか？");
            // Two seconds cover the fade to the title. The test expects the lookup for Main to
            // give a scene without a name, since Main is no longer loaded.
            Engine.Run(2f);
            Assert.Equal("Title", SceneManager.GetActiveScene().name);
            Assert.Null(SceneManager.GetSceneByName("Main").name);
            Assert.True(Interactable("LoadGameButton"));
        }
    }
}
