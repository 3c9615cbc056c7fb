/*
 * Follows the game from boot through the title menu, new and loaded games, field switching and
 * falling, the field 1 prologue and the ending panel. Tests start from Game.Boot or Game.LoadIn
 * and press UI buttons by name with Game.Click. They then check the active scene, GameManager's
 * current event, DataManager's saved flags and key, the BGM clip and which buttons are
 * interactable. Bgm reads SoundManager's own BGM source, so its clip and playing state can be
 * checked.
 */
using System.Linq;
using Brimelin.Controller.UI;
using Brimelin.Enum;
using Brimelin.Manager;
using Example;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class StartTests : GameTest
    {
        private static AudioSource Bgm { get { return (AudioSource)Game.Field(SoundManager.I, "BGMAudioSource"); } }

        [Fact]
        public void BootReachesTheTitleWithTheFadeEndedAndTheTitleBgmPlaying()
        {
            Game.Boot();

            Assert.Equal("Title", SceneManager.GetActiveScene().name);
            // A scene that is not loaded comes back from GetSceneByName with a null name, so this
            // checks that Boot was unloaded.
            Assert.Null(SceneManager.GetSceneByName("Boot").name);
            Assert.Equal(GameEventEnum.TITLE, GameManager.CurrentGameEvent);
            // The sound manager sits in DontDestroyOnLoad, which keeps it alive across the switch
            // from Boot to Title.
            Assert.Equal("DontDestroyOnLoad", SoundManager.I.gameObject.scene.name);
            Assert.True(SceneLoadManager.IsSwitchAnimationEnded);
            Assert.True(Game.Find<Button>("NewGameButton").interactable);
            Assert.True(Bgm.isPlaying && Bgm.loop);
            Assert.Equal("bgm_title", Bgm.clip.name);
            // The last colour drawn through GUI has zero alpha, so the fade is over.
            Assert.Equal(0f, GUI.LastDrawnColor.a);
        }

        [Fact]
        public void NewGameWithoutASaveStartsAtOnce()
        {
            Game.Boot();
            Game.Click("NewGameButton");
            // Without a saved prologue, New Game starts MAIN within 0.6 s and disables Load Game,
            // with no confirm dialog.
            Engine.Run(0.6f);

            Assert.Equal(GameEventEnum.MAIN, GameManager.CurrentGameEvent);
            Assert.False(Game.Find<Button>("LoadGameButton").interactable);
            // Three more seconds let Main load and Title unload, with field 1 in place.
            Engine.Run(3f);
            Assert.Equal("Main", SceneManager.GetActiveScene().name);
            Assert.Null(SceneManager.GetSceneByName("Title").name);
            Assert.NotNull(Engine.FindAll<Field1Controller>().SingleOrDefault());
        }

        [Fact]
        public void NewGameAfterThePrologueAsksBeforeWipingTheSave()
        {
            Game.Boot();
            // Marking the prologue as ended and the key as 2 gives a save that New Game must ask
            // about.
            DataManager.IsField1PrologueEnded = true;
            DataManager.CurrentFieldKey = "2";
            Game.Click("NewGameButton");
            Engine.Run(0.6f);
            Assert.NotNull(Game.Find<Button>("DataDeleteNoButton"));

            // Declining closes the dialog and leaves the event at TITLE and the saved key
            // unchanged.
            Game.Click("DataDeleteNoButton");
            Engine.Run(0.5f);
            Assert.DoesNotContain(Engine.FindAll<Button>(), b => b.name == "DataDeleteYesButton");
            Assert.Equal(GameEventEnum.TITLE, GameManager.CurrentGameEvent);
            Assert.Equal("2", DataManager.CurrentFieldKey);

            Game.Click("NewGameButton");
            Engine.Run(0.6f);
            // Confirming wipes the save back to field 1 with the prologue flag cleared, starts
            // MAIN and disables every button.
            Game.Click("DataDeleteYesButton");
            Assert.Equal(GameEventEnum.MAIN, GameManager.CurrentGameEvent);
            Assert.Equal("1", DataManager.CurrentFieldKey);
            Assert.False(DataManager.IsField1PrologueEnded);
            Assert.All(Engine.FindAll<Button>(), b => Assert.False(b.interactable));
        }

        [Fact]
        public void LoadGameLandsInTheSavedField()
        {
            Game.LoadIn("2");

            Assert.NotNull(Engine.FindAll<Field2Controller>().SingleOrDefault());
            // Loading places the player at x 0 on the ground line y 3.09, with the main BGM and
            // the camera at its default spot.
            Assert.Equal(new Vector3(0f, 3.09f, 0f), Player.transform.position);
            Assert.True(Player.IsTouchControllEnabled);
            Assert.True(SceneLoadManager.IsSwitchAnimationEnded);
            Assert.Equal("bgm_main", Bgm.clip.name);
            Assert.Equal(new Vector3(0f, 6.21f, -10f), CameraManager.I.transform.position);
        }

        [Fact]
        public void ASwitcherMovesThePlayerToTheNextFieldAndSavesTheKey()
        {
            Game.LoadIn("2");
            // The field key is saved as soon as the switcher is touched, and leaving by the left
            // exit puts the player on the right side of the next field.
            Game.MoveTo("SwitcherL", 0.1f);
            Assert.Equal("1", DataManager.CurrentFieldKey);
            Assert.Equal(PlayerPositionEnum.RIGHT, PlayerController.CurrentPositionType);
            Engine.Run(1.5f);

            Assert.NotNull(Engine.FindAll<Field1Controller>().SingleOrDefault());
            Assert.Empty(Engine.FindAll<Field2Controller>());
            // After 1.5 s field 2 is gone and the player stands at x 10 in field 1, with the
            // camera moved to x 4.
            Assert.Equal(new Vector3(10f, 3.09f, 0f), Player.transform.position);
            Assert.Equal(new Vector3(4f, 6.21f, -10f), CameraManager.I.transform.position);
            Assert.True(Player.IsTouchControllEnabled);
        }

        [Fact]
        public void AFallPassesThroughTheFallingFieldAndLandsInTheStoredField()
        {
            Game.LoadIn("8_2");
            // The landing field's key, 8_7, is stored as the fall starts, and the falling field is
            // shown on the way down.
            Game.MoveTo("FallingStart", 1.5f);
            Assert.Equal("8_7", DataManager.CurrentFieldKey);
            Engine.Run(0.5f);
            Assert.NotNull(Engine.FindAll<FieldFallingController>().SingleOrDefault());
            Assert.Equal(PlayereAnimationEnum.FALLING, PlayerController.CurrentPlayerAnimType);

            Engine.Run(2f);
            Assert.NotNull(Engine.FindAll<Field8_7Controller>().SingleOrDefault());
            Assert.Equal("8_7", DataManager.CurrentFieldKey);
            Assert.Equal(PlayereAnimationEnum.IDLE, PlayerController.CurrentPlayerAnimType);
            Assert.InRange(Player.transform.position.y, 0.5f, 3.09f);
        }

        [Fact]
        public void Field1PlaysThePrologueSilentThenGivesThePlayerAndTheWalkHowTo()
        {
            Game.Boot();
            Game.Click("NewGameButton");
            Engine.Run(4f);
            // Four seconds in, the prologue shows exactly one Mother and one Player sprite, while
            // the hint button, the main BGM and touch input are held back.
            Assert.Equal(new[] { "Mother", "Player" }, Engine.FindAll<SpriteRenderer>().Select(s => s.name).Where(n => n == "Player" || n == "Mother").OrderBy(n => n));
            Assert.False(Game.Find<Button>("HintButton").interactable);
            Assert.NotEqual("bgm_main", Bgm.clip.name);
            Assert.False(Player.IsTouchControllEnabled);
            Assert.False(DataManager.IsField1PrologueEnded);

            // By ten seconds the mother is gone and the player stands at x -0.94. He has control,
            // the prologue flag is set, and the hint button and how-to text are enabled.
            Engine.Run(6f);
            Assert.DoesNotContain(Engine.FindAll<SpriteRenderer>(), s => s.name == "Mother");
            Assert.Equal(new Vector3(-0.94f, 3.09f, 0f), Player.transform.position);
            Assert.True(Player.IsTouchControllEnabled);
            Assert.True(DataManager.IsField1PrologueEnded);
            Assert.True(Game.Find<Button>("HintButton").interactable);
            var howTo = Game.Find<Text>("HowToText");
            Assert.True(howTo.enabled);
            Assert.StartsWith("『 移動方法 』", howTo.text);

            // The first walk hides it; the main BGM starts in the next field.
            Program.Run(new[] { "swipe", "right", "0.3" });
            Assert.False(howTo.enabled);
            Assert.True(DataManager.IsHowToWalkShowed);
            Assert.NotEqual("bgm_main", Bgm.clip.name);
            var field1 = SceneManager.GetActiveScene();
            Game.MoveTo("SwitcherR");
            // Field 2's scene, of the same name, is made active while field 1's is still loaded.
            Game.RunUntil(() => SceneManager.GetActiveScene() != field1);
            // Field 1's controller still exists once the new scene is active.
            Assert.NotEmpty(Engine.FindAll<Field1Controller>());
            Game.WaitForField<Field2Controller>();
            Assert.True(Bgm.isPlaying);
            Assert.Equal("bgm_main", Bgm.clip.name);
        }

        [Fact]
        public void TheWayBackToField1AfterTheKillPlaysTheEndingAndItsPanelLeadsToTheTitle()
        {
            // The kill flag is set during loading, so leaving through SwitcherL starts the ENDING
            // event instead of a plain switch.
            Game.LoadIn("2", () => DataManager.IsEnemyKilled = true);
            Game.MoveTo("SwitcherL");
            Assert.Equal(GameEventEnum.ENDING, GameManager.CurrentGameEvent);
            Engine.Run(3f);
            // After 3 s the mother is back, the left door has been removed and the ending flag is
            // saved; the panel and the hint button are not yet available.
            Assert.NotNull(Engine.FindAll<SpriteRenderer>().SingleOrDefault(s => s.name == "Mother"));
            Assert.DoesNotContain(Engine.FindAll<Transform>(), t => t.name == "DoorL");
            Assert.True(DataManager.IsField1EndingEnded);
            Assert.Empty(Engine.FindAll<EndingUIController>());
            Assert.False(Game.Find<Button>("HintButton").interactable);

            Engine.Run(6f);
            // The panel appears 6 s later, under the object named Content.
            var panel = Engine.FindAll<EndingUIController>().Single();
            Assert.Equal("Content", panel.transform.parent.name);
            Assert.StartsWith("『 120", Game.Find<Button>("Fundraising1Button").transform.GetChild(0).GetComponent<Text>().text);
            // The posted text must contain the expected phrase; DialogManager is then answered yes
            // before the purchase.
            Game.Click("TweetButton");
            Assert.Contains("迷ぃ猫", TwitterKit.Unity.Twitter.LastText);
            DialogManager.Instance.Answer(true);
            // The next purchase is approved ahead of the click, so Fundraising2Button completes
            // and brings up the thanks dialog.
            UnityEngine.Purchasing.StoreController.ApproveNextPurchaseForTest();
            Game.Click("Fundraising2Button");
            Assert.Equal("応援ありがとうございます！", DialogManager.Instance.Title);
            DialogManager.Instance.Answer(true);
            // One purchase disables all three fundraising buttons and blanks their labels.
            Assert.True(DataManager.IsFundraisingBought);
            foreach (var name in new[] { "Fundraising1Button", "Fundraising2Button", "Fundraising3Button" })
            {
                Assert.False(Game.Find<Button>(name).interactable);
                Assert.Equal(string.Empty, Game.Find<Button>(name).transform.GetChild(0).GetComponent<Text>().text);
            }

            // The title button returns to the Title scene within 2 s and unloads Main.
            Game.Click("TitleButton");
            Engine.Run(2f);
            Assert.Equal("Title", SceneManager.GetActiveScene().name);
            Assert.Equal(GameEventEnum.TITLE, GameManager.CurrentGameEvent);
            Assert.Null(SceneManager.GetSceneByName("Main").name);
        }

        [Theory]
        [InlineData(true, false, false)]
        [InlineData(true, true, true)]
        public void Field1OpensItsLeftExitOnlyAfterTheKillAndTheEnding(bool killed, bool ended, bool open)
        {
            // The callback sets both flags before field 1 is built.
            Game.LoadIn("1", () => { DataManager.IsEnemyKilled = killed; DataManager.IsField1EndingEnded = ended; });

            // Both flags are needed: after the kill alone, the left switcher is off and DoorL
            // stays.
            Assert.Equal(open, Game.Find<BoxCollider2D>("SwitcherL").enabled);
            Assert.Equal(!open, Engine.FindAll<Transform>().Any(t => t.name == "DoorL"));
            // localEulerAngles reports angles in the range 0–360, so a tilt of -64.3 reads as
            // -64.3 + 360.
            Assert.Equal(new Vector3(-64.3f + 360f, 66.2f, 0f), Game.Find<Transform>("DoorR").localEulerAngles);
        }
    }
}
