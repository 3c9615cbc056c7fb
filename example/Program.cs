/*
 * Drives the game from a console: Main sets the save path, registers Assets, boots the Boot scene
 * and runs two seconds, then reads one command per line. Run turns each command into a button
 * invocation, input at the screen center or a dialog answer, then advances the engine a fixed
 * time. After every command PrintChanges takes a Snapshot of what is shown and prints only keys
 * that are new, changed or gone since the last one, kept in s_Shown. s_Main tracks which main
 * scene the sprite keys belong to, so a newly loaded field prints whole.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Brimelin.Manager;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Example
{
    /// <summary>
    /// The host: loads Boot, runs frames at 60 per second, reads commands that stand in for the
    /// screen and prints what changed.
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// Printed at start, on an unknown command, and when a command lacks a word or has a bad
        /// number.
        /// </summary>
        private const string HELP = "commands: click <button> | swipe <left|right|up|down> <seconds> | tap | wait <seconds> | yes | no | quit";
        /// <summary>
        /// Every tap and swipe starts from this point.
        /// </summary>
        private static readonly Vector2 Center = new Vector2(540f, 960f);
        /// <summary>
        /// The snapshot printed last, which the next one is compared against.
        /// </summary>
        private static Dictionary<string, string> s_Shown = new Dictionary<string, string>();
        /// <summary>
        /// The main scene whose sprites s_Shown holds.
        /// </summary>
        private static Scene s_Main;

        public static void Main(string[] args)
        {
            // A first argument names the save folder; otherwise saves go to "save" under the
            // program's folder.
            Application.persistentDataPath = args.Length > 0 ? args[0] : Path.Combine(AppContext.BaseDirectory, "save");
            Assets.Register();
            Engine.Boot("Boot");
            Console.WriteLine(HELP);
            Engine.Run(2f);
            PrintChanges();
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                var words = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                // Blank lines neither run nor print anything.
                if (words.Length == 0) continue;
                try
                {
                    if (!Run(words)) return;
                }
                catch (Exception e) when (e is IndexOutOfRangeException || e is FormatException)
                {
                    Console.WriteLine(HELP);
                }
                // Changes print even after HELP, since time may have passed.
                PrintChanges();
            }
        }

        /// <summary>Runs one command; false to quit.</summary>
        public static bool Run(string[] words)
        {
            switch (words[0])
            {
                case "click":
                    // Buttons are matched by GameObject name, such as HintButton, taking the first
                    // enabled one.
                    var button = Engine.FindAll<Button>().FirstOrDefault(b => b.name == words[1] && b.enabled);
                    if (button == null || !button.interactable) Console.WriteLine("no button to click: " + words[1]);
                    else button.onClick.Invoke();
                    // Time still advances one second when no button was clicked.
                    Engine.Run(1f);
                    break;
                case "swipe":
                    // Any word other than left, right or up counts as down.
                    var direction = words[1] == "left" ? Vector2.left : words[1] == "right" ? Vector2.right : words[1] == "up" ? Vector2.up : Vector2.down;
                    Input.Press(Center);
                    Engine.Frame();
                    // The pointer moves 60 pixels and is held there: "swipe right 2" holds it at
                    // (600, 960) for 2 s, then releases and runs 0.5 s more.
                    Input.Move(Center + direction * 60f);
                    Engine.Run(Editor.Number(words[2]));
                    Input.Release();
                    Engine.Run(0.5f);
                    break;
                case "tap":
                    Input.Press(Center);
                    // Tap holds the press for exactly one frame.
                    Engine.Frame();
                    Input.Release();
                    Engine.Run(1f);
                    break;
                case "wait":
                    Engine.Run(Editor.Number(words[1]));
                    break;
                case "yes":
                case "no":
                    // With no dialog open, yes and no only let one second pass.
                    if (DialogManager.Instance.IsOpen) DialogManager.Instance.Answer(words[0] == "yes");
                    Engine.Run(1f);
                    break;
                case "quit":
                    Engine.Quit();
                    return false;
                default:
                    Console.WriteLine(HELP);
                    break;
            }
            return true;
        }

        /// <summary>What is shown now, one line a thing.</summary>
        private static Dictionary<string, string> Snapshot()
        {
            var shown = new Dictionary<string, string>();
            // " (fading)" is added while SceneLoadManager reports the switch animation unfinished.
            shown["scene"] = SceneManager.GetActiveScene().name + (SceneLoadManager.IsSwitchAnimationEnded ? string.Empty : " (fading)");
            if (GameManager.GameEventHistory != null) shown["event"] = GameManager.CurrentGameEvent.ToString();
            shown["field"] = DataManager.CurrentFieldKey;
            var player = GameManager.MainSceneData == null ? null : GameManager.MainSceneData.PlayerCtrl;
            // The player line shows the position, the animation type, and whether touch control is
            // off.
            if (player != null) shown["player"] = player.transform.position + " " + PlayerController.CurrentPlayerAnimType + (player.IsTouchControllEnabled ? string.Empty : " (no control)");
            foreach (var text in Engine.FindAll<Text>().Where(t => t.enabled && t.text.Length > 0))
            {
                // Texts are keyed parent/name, and a label under a non-interactable button is
                // marked disabled.
                string path = text.transform.parent == null ? text.name : text.transform.parent.name + "/" + text.name;
                var button = text.transform.parent == null ? null : text.transform.parent.GetComponent<Button>();
                shown["text " + path] = text.text.Replace("\n", " ") + (button != null && !button.interactable ? " (disabled)" : string.Empty);
            }
            // What the player sees of the field: each sprite shown in the main scene, and the particles that play.
            var main = NewestMain();
            // Only components in the newest main scene count: enabled sprites and playing particle
            // systems, keyed by full path with their world position.
            foreach (var art in Engine.FindAll<Component>().Where(c => c.gameObject.scene == main
                && (c is SpriteRenderer sprite && sprite.enabled || c is ParticleSystem particles && particles.isPlaying)))
            {
                shown["sprite " + PathOf(art.transform)] = art.transform.position.ToString();
            }
            if (DialogManager.Instance.IsOpen) shown["dialog"] = DialogManager.Instance.Title + " " + DialogManager.Instance.Comment + " [" + string.Join("/", DialogManager.Instance.Labels) + "] (answer yes or no)";
            // Music is every looping, playing source under the sound manager that has a clip.
            if (SoundManager.I != null) shown["bgm"] = string.Join(", ", SoundManager.I.GetComponentsInChildren<AudioSource>().Where(s => s.loop && s.isPlaying && s.clip != null).Select(s => s.clip.name));
            shown["keys"] = DataManager.CurrentHintKeyCount.ToString();
            shown["deaths"] = DataManager.CurrentDeadCount.ToString();
            shown["banner"] = AdNetwork.Banner.IsShown ? "shown" : "hidden";
            if (Application.LastOpenedURL != null) shown["opened"] = Application.LastOpenedURL;
            return shown;
        }

        /// <summary>The main scene loaded last: while a field switches, the one that comes.</summary>
        private static Scene NewestMain()
        {
            // Scenes are searched from the last loaded back, so during a switch the incoming main
            // scene wins; with none, the default Scene comes back.
            for (int i = SceneManager.sceneCount - 1; i >= 0; i--) if (SceneManager.GetSceneAt(i).name == "Main") return SceneManager.GetSceneAt(i);
            return default(Scene);
        }

        /// <summary>
        /// The path joins names from the root down, as root/child/name.
        /// </summary>
        private static string PathOf(Transform t) { return t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name; }

        private static void PrintChanges()
        {
            var shown = Snapshot();
            // A newly loaded main scene shows its field anew; the sprites of the last one go unsaid.
            var main = NewestMain();
            // Dropping the old sprite keys makes every sprite of a new field print afresh and
            // keeps the last field's sprites from printing as gone.
            if (main != s_Main)
            {
                s_Main = main;
                foreach (var key in s_Shown.Keys.Where(k => k.StartsWith("sprite ")).ToList()) s_Shown.Remove(key);
            }
            // A key prints when it is new or its text differs from the last snapshot.
            foreach (var pair in shown.Where(p => !s_Shown.TryGetValue(p.Key, out var old) || old != p.Value)) Console.WriteLine(pair.Key + ": " + pair.Value);
            // Keys that vanished print as gone once, since the new snapshot replaces the old.
            foreach (var key in s_Shown.Keys.Where(k => !shown.ContainsKey(k))) Console.WriteLine(key + ": (gone)");
            s_Shown = shown;
        }
    }
}
