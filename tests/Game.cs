using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Brimelin.Enum;
using Brimelin.Manager;
using Example;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// Each test starts from a fresh engine, fresh game statics and a fresh save file, with the
    /// example's scenes and prefabs registered: the tests play in the example's own layout.
    /// </summary>
    public abstract class GameTest : IDisposable
    {
        protected GameTest()
        {
            Game.Reset();
            Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "brimelin-tests", Guid.NewGuid().ToString("N"));
            Assets.Register();
        }

        public void Dispose()
        {
            if (Directory.Exists(Application.persistentDataPath)) Directory.Delete(Application.persistentDataPath, true);
        }

        protected static PlayerController Player { get { return GameManager.MainSceneData.PlayerCtrl; } }
    }

    public static class Game
    {
        /// <summary>Static state back to what a new run has: fields cleared, static initializers run again.</summary>
        public static void Reset()
        {
            var assemblies = new[] { typeof(Engine).Assembly, typeof(GameManager).Assembly };
            var types = assemblies.SelectMany(a => a.GetTypes()).Where(t => !t.IsGenericTypeDefinition && !t.Name.Contains('<')).ToList();
            foreach (var type in types.ToArray())
            {
                for (var b = type.BaseType; b != null; b = b.BaseType) if (b.IsGenericType && !types.Contains(b)) types.Add(b);
            }
            foreach (var type in types)
            {
                foreach (var f in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!f.IsLiteral && !f.IsInitOnly) f.SetValue(null, f.FieldType.IsValueType ? Activator.CreateInstance(f.FieldType) : null);
                }
                // Reflection will not run a type initializer twice, so its code is called directly.
                if (type.TypeInitializer != null) unsafe { ((delegate*<void>)type.TypeInitializer.MethodHandle.GetFunctionPointer())(); }
            }
        }

        /// <summary>Boots a scene of the test's own objects.</summary>
        public static void Scene(Action build)
        {
            Engine.RegisterScene("Test", build);
            Engine.Boot("Test");
        }

        /// <summary>Boots and runs until the title's fade has ended.</summary>
        public static void Boot()
        {
            Engine.Boot("Boot");
            Engine.Run(2f);
        }

        /// <summary>Boots, saves the field key as a played game would, and loads the game there.</summary>
        public static void LoadIn(string fieldKey, Action save = null)
        {
            Boot();
            DataManager.IsField1PrologueEnded = true;
            save?.Invoke();
            Load(fieldKey);
        }

        /// <summary>Back to the title, as the hint screen's title button leads, and the game loaded again in the field.</summary>
        public static void Reload(string fieldKey)
        {
            GameManager.OnSwitchEvent(GameEventEnum.TITLE, SceneSwitchAnimationEnum.FADE_FAST);
            RunUntil(() => SceneManager.GetActiveScene().name == "Title" && SceneLoadManager.IsSwitchAnimationEnded);
            Load(fieldKey);
        }

        private static void Load(string fieldKey)
        {
            DataManager.CurrentFieldKey = fieldKey;
            Click("LoadGameButton");
            Engine.Run(4.5f);
        }

        /// <summary>Runs frames until the condition holds, at most the given seconds.</summary>
        public static void RunUntil(Func<bool> condition, float seconds = 20f)
        {
            for (int i = 0; i < seconds * 60f && !condition(); i++) Engine.Frame();
            Assert.True(condition(), "not reached in " + seconds + " s");
        }

        /// <summary>Runs until the field is shown, its fade has ended and the player has control and stands.</summary>
        public static void WaitForField<T>() where T : Component
        {
            RunUntil(() => Engine.FindAll<T>().Any() && SceneLoadManager.IsSwitchAnimationEnded && GameManager.MainSceneData.PlayerCtrl != null
                && GameManager.MainSceneData.PlayerCtrl.IsTouchControllEnabled && PlayerController.CurrentPlayerAnimType != PlayereAnimationEnum.FALLING);
        }

        public static void Click(string name)
        {
            var button = Engine.FindAll<Button>().First(b => b.name == name);
            Assert.True(button.interactable, name + " is not interactable");
            button.onClick.Invoke();
        }

        public static T Find<T>(string name) where T : Component { return Engine.FindAll<T>().First(c => c.name == name); }

        public static void Tap()
        {
            Input.Press(new Vector2(540f, 960f));
            Engine.Frame();
            Input.Release();
            Engine.Frame();
        }

        /// <summary>Puts the player on a trigger's object, as walking there would, and lets the frame see it.</summary>
        public static void MoveTo(string name, float seconds = 0.1f)
        {
            GameManager.MainSceneData.PlayerCtrl.transform.position = Engine.FindAll<Collider2D>().First(c => c.name == name).transform.position;
            Engine.Run(seconds);
        }

        public static object Field(object target, string name)
        {
            for (var t = target.GetType(); t != null; t = t.BaseType)
            {
                var f = t.GetField(name, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
                if (f != null) return f.GetValue(target);
            }
            throw new MissingFieldException(name);
        }
    }
}
