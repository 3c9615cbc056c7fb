/*
 * Keeps a ten-slot history of game events and switches scenes in response to them. OnSwitchEvent
 * records each event first, so CurrentGameEvent and PreviousGameEvent already reflect it. It then
 * decides whether to rebuild MainSceneData and whether to hand off to SceneLoadManager.
 */
using UnityEngine;
using Brimelin.Base;

namespace Brimelin.Manager
{
    public class GameManager
    {
        public static Class.MainSceneClass MainSceneData { get; set; }

        public static void OnSwitchEvent(Enum.GameEventEnum gameEvent, Enum.SceneSwitchAnimationEnum type = Enum.SceneSwitchAnimationEnum.NONE)
        {
            AddGameEventHistory(gameEvent);
            // HINT returns without a scene switch. MAIN also returns when the previous event was
            // HINT, so MainSceneData survives a trip through HINT. Any other MAIN gets a fresh
            // MainSceneData before the switch.
            switch (gameEvent)
            {
                case Enum.GameEventEnum.MAIN:
                    switch (PreviousGameEvent)
                    {
                        case Enum.GameEventEnum.HINT:
                            return;
                        default:
                            MainSceneData = new Class.MainSceneClass();
                            break;
                    }
                    break;
                case Enum.GameEventEnum.HINT:
                    return;
            }
            BaseSingletonMonoBehaviour<SceneLoadManager>.I.OnSwitchScene(type);
        }

        public static Enum.GameEventEnum CurrentGameEvent
        {
            get
            {
                // Both accessors need at least one OnSwitchEvent call first, because the array is
                // only created inside AddGameEventHistory.
                return GameEventHistory[0];
            }
        }

        public static Enum.GameEventEnum PreviousGameEvent
        {
            get
            {
                return GameEventHistory[1];
            }
        }

        public static Enum.GameEventEnum[] GameEventHistory { get; private set; }
        private static void AddGameEventHistory(Enum.GameEventEnum gameEvent)
        {
            if (GameEventHistory == null) { GameEventHistory = new Enum.GameEventEnum[10]; }
            // Shifts every entry one slot toward the end and drops the oldest, so [A,B,C,…] plus D
            // gives [D,A,B,…]. A new array starts with the enum's default value in all ten slots.
            for (int i = GameEventHistory.Length - 1; i > 0; i--)
            {
                GameEventHistory[i] = GameEventHistory[i - 1];
            }
            GameEventHistory[0] = gameEvent;
        }

        /// <summary>
        /// イベント履歴の減算を行う
        /// </summary>
        /// <param name="decreaseCount">減算数（デフォルトは1）</param>
        public void OnDecreaseEventHistory(int decreaseCount = 1)
        {
            // Shifts the entries left by decreaseCount. With 1, [D,A,B,…,X] becomes [A,B,…,X,X],
            // and the last slots keep their old values; a count of 10 or more changes nothing.
            for (int i = decreaseCount; i < GameEventHistory.Length; i++)
            {
                GameEventHistory[i - decreaseCount] = GameEventHistory[i];
            }
        }
    }
}
