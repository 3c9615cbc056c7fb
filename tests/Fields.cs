using Brimelin.Class;
using Brimelin.Enemy;
using Brimelin.Enum;
using Example;
using UnityEngine;
using static Example.Editor;

namespace Tests
{
    /// <summary>
    /// The field prefabs the tests play in, laid out the way the example lays out field 1: the
    /// objects and serialized fields each field script uses, its triggers and its ways out.
    /// </summary>
    public static class Fields
    {
        public static void Register()
        {
            Engine.Prefab("Prefabs/Fields/Field4", Field4);
            Engine.Prefab("Prefabs/Fields/Field5", Field5);
            Engine.Prefab("Prefabs/Fields/Field5_5_1", root => Landing<Field5_5_1Controller>(root));
            Engine.Prefab("Prefabs/Fields/Field5_5_4", root =>
            {
                var block = Go("HandBlock", root);
                block.AddComponent<BoxCollider2D>();
                block.AddComponent<SpriteRenderer>();
                Set(root.AddComponent<Field5_5_4Controller>(), "HandBlockTF", block.transform);
            });
            Engine.Prefab("Prefabs/Fields/Field5_5_5", Field5_5_5);
            Engine.Prefab("Prefabs/Fields/Field5_5_6", root =>
            {
                root.AddComponent<Field5_5_6Controller>();
                Assets.Switcher(root, "SwitcherR", 13f, 3f, "5_5_4", PlayerPositionEnum.LEFT, CameraPositionEnum.LEFT);
            });
            Engine.Prefab("Prefabs/Fields/Field6", Field6);
            Engine.Prefab("Prefabs/Fields/Field7", Field7);
            Engine.Prefab("Prefabs/Fields/Field8_1", root => Landing<Field8_1Controller>(root));
            Engine.Prefab("Prefabs/Fields/Field8_2", root =>
            {
                root.AddComponent<Field8_2Controller>();
                Event(root, "FallingStart", TriggerEventEnum.FALLING_START, 5f, 3.09f);
                Assets.Switcher(root, "SwitcherDown", 0f, -10f, "8_1", PlayerPositionEnum.CENTER, CameraPositionEnum.CENTER);
            });
            Engine.Prefab("Prefabs/Fields/Field8_4", Field8_4);
            Engine.Prefab("Prefabs/Fields/Field8_6", Field8_6);
            Engine.Prefab("Prefabs/Fields/Field9", Field9);
        }

        public static FieldEventTrigger Event(GameObject field, string name, TriggerEventEnum type, float x, float y, float size = 2f)
        {
            var go = Go(name, field, x, y);
            Trigger(go, size, size);
            var trigger = go.AddComponent<FieldEventTrigger>();
            trigger.TriggerEventType = type;
            return trigger;
        }

        /// <summary>A field where a fall ends: the landing trigger lies below the start positions.</summary>
        private static void Landing<T>(GameObject root) where T : Component
        {
            root.AddComponent<T>();
            Event(root, "FallingEnd", TriggerEventEnum.FALLING_END, 0f, 0f);
        }

        private static GameObject Top(GameObject root)
        {
            var top = Go("FallingTop", root, 0f, 8f);
            top.AddComponent<SpriteRenderer>();
            top.AddComponent<BoxCollider2D>();
            return top;
        }

        private static void Field4(GameObject root)
        {
            Set(root.AddComponent<Field4Controller>(), "FallingFloorTF", Go("FallingFloor", root, 10f, 2f).transform,
                "FallingTopTF", Top(root).transform, "LampGO", Go("Lamp", root));
            Event(root, "EnemyEmargence", TriggerEventEnum.ENEMY_EMARGENCE, 5f, 3.09f);
            Event(root, "BreakFloor", TriggerEventEnum.BREAK_FLOOR, 10f, 3.09f);
            Event(root, "FallingEnd", TriggerEventEnum.FALLING_END, 0f, 0f);
            Assets.Switcher(root, "SwitcherDown", 0f, -10f, "5", PlayerPositionEnum.CENTER, CameraPositionEnum.CENTER);
        }

        private static void Field5(GameObject root)
        {
            var hands = new HandDataClass[6];
            for (int i = 0; i < hands.Length; i++) hands[i] = new HandDataClass { FingerIsEnabled = new[] { i > 0, i > 1, i > 2, i > 3, i > 4 } };
            Set(root.AddComponent<Field5Controller>(), "HandDataList", hands, "HandRTF", Hand(root, "HandR"), "HandLTF", Hand(root, "HandL"),
                "FieldSwitcherTriggerR", Assets.Switcher(root, "SwitcherR", 8f, -12f, null, PlayerPositionEnum.CENTER, CameraPositionEnum.CENTER),
                "FieldSwitcherTriggerL", Assets.Switcher(root, "SwitcherL", -8f, -12f, null, PlayerPositionEnum.CENTER, CameraPositionEnum.CENTER));
            Event(root, "FallingStartEventTriggerR", TriggerEventEnum.FALLING_START, 8f, 3.09f);
            Event(root, "FallingStartEventTriggerL", TriggerEventEnum.FALLING_START, -8f, 3.09f);
            Event(root, "FallingEnd", TriggerEventEnum.FALLING_END, 0f, 0f);
        }

        /// <summary>Five fingers, each a sprite with its folded sprite as child.</summary>
        private static Transform Hand(GameObject root, string name)
        {
            var hand = Go(name, root, 0f, 8f);
            for (int i = 0; i < 5; i++)
            {
                var finger = Go("Finger" + i, hand);
                finger.AddComponent<SpriteRenderer>();
                Go("Off", finger).AddComponent<SpriteRenderer>();
            }
            return hand.transform;
        }

        private static void Field5_5_5(GameObject root)
        {
            var hand = Go("Hand", root, 5f, 6f);
            Go("Palm", hand).AddComponent<BoxCollider2D>();
            Clips(hand, "Field5_5Hand@uping 1");
            Set(root.AddComponent<Field5_5_5Controller>(), "HandTF", hand.transform);
            Event(root, "HandRope", TriggerEventEnum.TAP_ACTION, 5f, 3.09f);
            Assets.Switcher(root, "SwitcherR", 13f, 3f, "5_5_6", PlayerPositionEnum.LEFT, CameraPositionEnum.LEFT);
        }

        /// <summary>Seven hands, each under a tap target named like its trigger group, tapped in the order of No.</summary>
        private static void Field6(GameObject root)
        {
            var hands = new Field6HandClass[7];
            for (int i = 0; i < hands.Length; i++)
            {
                var group = Event(root, "Hand" + i, TriggerEventEnum.TAP_ACTION, -9f + 3f * i, 3.09f).gameObject;
                var sway = Go("Sway", group);
                sway.AddComponent<Animator>();
                hands[i] = new Field6HandClass { No = i * 3 % 7, HandTF = Go("HandTF", sway, 0f, 2f).transform };
            }
            var bottom = Go("FallingBottom", root, 12f, 1f);
            bottom.AddComponent<BoxCollider2D>();
            var top = Go("FallingTop", root, 0f, 8f);
            top.AddComponent<SpriteRenderer>();
            top.AddComponent<PolygonCollider2D>();
            Set(root.AddComponent<Field6Controller>(), "HandList", hands, "HandAnimCurve", new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, 1f)),
                "FallingBottomTF", bottom.transform, "FallingTopTF", top.transform);
            Event(root, "FallingStart", TriggerEventEnum.FALLING_START, 12f, 3.09f);
        }

        /// <summary>Three tiles on the wall and three cushions named Slot1..Slot3.</summary>
        private static void Field7(GameObject root)
        {
            var tiles = new Transform[3];
            for (int i = 0; i < tiles.Length; i++)
            {
                tiles[i] = Go("Tile" + i, root, 2f * i, 8f).transform;
                Event(root, "Slot" + (i + 1), TriggerEventEnum.TAP_ACTION, -6f + 3f * i, 3.09f);
            }
            Set(root.AddComponent<Field7Controller>(), "PuzzleList", tiles, "FallingTopTF", Top(root).transform,
                "DoorRAnim", Go("DoorR", root, 12f).AddComponent<Animator>(), "DoorLAnim", Go("DoorL", root, -12f).AddComponent<Animator>());
        }

        private static void Field8_4(GameObject root)
        {
            Set(root.AddComponent<Field8_4Controller>(), "PeopleBlockTF", Go("PeopleBlock", root).transform);
            Event(root, "Candle", TriggerEventEnum.FIRE, 3f, 3.09f);
            Assets.Switcher(root, "SwitcherR", 13f, 3f, "8_6", PlayerPositionEnum.LEFT, CameraPositionEnum.LEFT);
        }

        private static void Field8_6(GameObject root)
        {
            var lever = Go("HandLever", root, 5f, 5f).AddComponent<SpriteRenderer>();
            Clips(root, "Field8_6@HandLeverUp 1 AnimRiftUpStart=0 OnAnimationHanLeverUpCmp=1", "Field8_6@HandLeverDown 1 AnimRiftDownStart=0 OnAnimationHanLeverDownCmp=1");
            Set(root.AddComponent<Field8_6Controller>(), "HandLeverSR", lever, "RopeTF", Go("Rope", root).transform);
            Event(root, "Socket", TriggerEventEnum.HAND_LEVER_SET, 5f, 3.09f);
            Event(root, "FallingStart", TriggerEventEnum.FALLING_START, -5f, 3.09f);
        }

        private static void Field9(GameObject root)
        {
            var enemy = Go("Enemy", root);
            enemy.AddComponent<EnemyController>();
            Set(root.AddComponent<Field9Controller>(), "EnemyGO", enemy, "FallingGirlPS", Go("FallingGirl", root).AddComponent<ParticleSystem>());
            Event(root, "EnemyEmargence", TriggerEventEnum.ENEMY_EMARGENCE, 30f, 3.09f);
        }
    }
}
