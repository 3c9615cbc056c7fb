/*
 * Tests the save, lookup and history layer. DataManager's save file is unreadable in security mode
 * and is read back after statics are reset to imitate a new run. Starting a new game clears only
 * game progress. LoadManager resolves the shipped texts, scenes, fields and sounds. GameManager
 * steps its event history back. Each test starts from fresh statics and its own temporary save
 * folder set up by GameTest.
 */
using System.IO;
using Brimelin.Enum;
using Brimelin.Manager;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class DataTests : GameTest
    {
        [Fact]
        public void DataManagerSavesEncryptedAndReadsItBackOnANewRun()
        {
            DataManager.IsSecurityMode = true;
            DataManager.CurrentFieldKey = "8_4";
            DataManager.IsEnemyKilled = true;
            // With security mode on, neither the key names nor the stored value may appear as
            // plain text in the file.
            string saved = File.ReadAllText(Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"));
            Assert.DoesNotContain("CURRENT_FIELD_KEY", saved);
            Assert.DoesNotContain("ENEMY_KILLED", saved);
            Assert.DoesNotContain("8_4", saved);

            // The path is kept across Game.Reset, which puts static fields back to their defaults,
            // so the new run reads the same save folder.
            string path = Application.persistentDataPath;
            Game.Reset();
            Application.persistentDataPath = path;
            // Until security mode is switched on again the saved data isn't used, so the field key
            // shows the new-game "1"; after that, "8_4" and the kill flag come back.
            Assert.Equal("1", DataManager.CurrentFieldKey);
            DataManager.IsSecurityMode = true;
            Assert.Equal("8_4", DataManager.CurrentFieldKey);
            Assert.True(DataManager.IsEnemyKilled);
        }

        [Fact]
        public void NewGameDataWipesGameDataAndKeepsSystemData()
        {
            DataManager.IsSecurityMode = true;
            DataManager.CurrentFieldKey = "7";
            DataManager.IsField1PrologueEnded = true;
            DataManager.CurrentHandLeverStatusType = HandLeverStatusEnum.SET_DOWN;
            DataManager.CurrentHintKeyCount = 4;
            DataManager.IsDisableAds = true;
            DataManager.IsGettedKeyByTweet = true;

            // Progress such as the field key, the prologue flag and the hand lever must be reset,
            // while hint keys, ad removal and the tweet flag are bought or earned and must
            // survive.
            DataManager.OnInitNewGameData();

            Assert.Equal("1", DataManager.CurrentFieldKey);
            Assert.False(DataManager.IsField1PrologueEnded);
            Assert.Equal(HandLeverStatusEnum.NONE, DataManager.CurrentHandLeverStatusType);
            Assert.Equal(4, DataManager.CurrentHintKeyCount);
            Assert.True(DataManager.IsDisableAds);
            Assert.True(DataManager.IsGettedKeyByTweet);
        }

        [Fact]
        public void LoadManagerReadsTheShippedData()
        {
            // OnText fills an entry's placeholder with the argument, so DEAD_COUNT with "3" gives
            // the full sentence.
            Assert.Equal("3 回目の挑戦", LoadManager.OnText("DEAD_COUNT", "3"));
            Assert.Equal("鍵 × 2", LoadManager.OnText("HINT_KEY_COUNT", "2"));
            Assert.Equal("Main", LoadManager.OnGetSceneData(GameEventEnum.ENDING).SceneName);
            Assert.Equal("Title", LoadManager.OnGetSceneData(GameEventEnum.TITLE).SceneName);
            Assert.Equal(GameEventEnum.BOOT, LoadManager.OnGetGameEvent("Boot"));
            var field = LoadManager.OnGetFieldDataByFieldKey("8_4");
            Assert.Equal("Field8_4", field.PrefabName);
            // Vector3 equality allows a small tolerance, so the parsed floats need not match bit
            // for bit.
            Assert.Equal(new Vector3(-10f, 3.09f, 0f), field.PlayerStartPosition.Left);
            Assert.Equal(new Vector3(4f, 6.21f, -10f), field.CameraStartPosition.Right);
            string[] keys = { "1", "2", "3", "4", "5", "5_5_1", "5_5_2", "5_5_3", "5_5_4", "5_5_5", "5_5_6", "5_5_7", "5_5_8",
                "6", "7", "8_1", "8_1_5", "8_2", "8_2_5", "8_3", "8_3_5", "8_4", "8_5", "8_6", "8_7", "9" };
            foreach (var key in keys) Assert.Equal("Field" + key, LoadManager.OnGetFieldDataByFieldKey(key).PrefabName);
            var sounds = JsonUtility.FromJson<Brimelin.Class.SoundClass>(LoadManager.OnGetJsonByJsonType(JsonEnum.SOUND)).SoundList;
            // The sound list must name every SoundEnum member in the order Enum.GetNames gives.
            // Each entry needs a loadable clip, and exactly the BGM entries loop.
            Assert.Equal(System.Enum.GetNames(typeof(SoundEnum)), System.Array.ConvertAll(sounds, s => s.Enum));
            Assert.All(sounds, s => Assert.NotNull(LoadManager.OnGetAudioClip(s.SoundFileName)));
            Assert.All(sounds, s => Assert.Equal(s.Enum.StartsWith("BGM"), s.IsLoop));
        }

        [Fact]
        public void GameManagerKeepsTheEventHistory()
        {
            // A fresh test starts at BOOT, so the first switch makes BOOT the previous event.
            GameManager.OnSwitchEvent(GameEventEnum.HINT);
            Assert.Equal(GameEventEnum.HINT, GameManager.CurrentGameEvent);
            Assert.Equal(GameEventEnum.BOOT, GameManager.PreviousGameEvent);

            // Back from the hint screen the main scene data is kept and no scene is switched.
            GameManager.OnSwitchEvent(GameEventEnum.MAIN);
            // MainSceneData stays null because this test never loaded the main scene.
            Assert.Null(GameManager.MainSceneData);
            Assert.Equal(GameEventEnum.MAIN, GameManager.CurrentGameEvent);
            Assert.Equal(GameEventEnum.HINT, GameManager.PreviousGameEvent);

            // Stepping back one entry makes HINT current and BOOT previous again, so the history
            // holds more than the last two events.
            new GameManager().OnDecreaseEventHistory();
            Assert.Equal(GameEventEnum.HINT, GameManager.CurrentGameEvent);
            Assert.Equal(GameEventEnum.BOOT, GameManager.PreviousGameEvent);
        }
    }
}
