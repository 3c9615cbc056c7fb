/*
 * Register hands Engine a builder for each scene name and prefab path, plus two ready-made
 * timeline assets, and Program calls it before booting. Each builder makes GameObjects through
 * Editor's helpers and fills serialized fields by name with Set. Most field prefabs go through
 * Field<T>, which adds the controller first, then runs the field's own builder, then adds the side
 * ways out; that is why a builder can fetch the controller with GetComponent<T>(). Switcher,
 * Event, Hole and Landing place triggers by x and y in a field's frame, and FieldFalling, Field1
 * and the Field<T> fields use the same keys for both prefab names and way-out targets.
 */
using Brimelin.Class;
using Brimelin.Controller;
using Brimelin.Controller.UI;
using Brimelin.Enemy;
using Brimelin.Enum;
using Brimelin.Manager;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.UI;
using static Example.Editor;

namespace Example
{
    /// <summary>
    /// The scenes, prefabs and timelines as the editor would have laid them out, with blank art.
    /// Fields are 26 wide (ways out at x = -13 and 13), the player walks at y = 3.09 and a fall
    /// into a field lands on a trigger at y = 1. The map, as the README's route walks it:
    /// 1 - 2 - 3 - 4, whose floor drops into 5; 5 drops back into 5, on to 5_5_1, or back to 4;
    /// 5_5_1 - 5_5_2 - 5_5_3, which drops into 5_5_7 - 5_5_8 - 5_5_5 - 5_5_6, which drops into
    /// 5_5_1; 5_5_1 - 5_5_4, which drops into 6; 6 drops into 7; 7's right door - 8_7 - 8_6 - 9
    /// - 1; 7's left door - 8_3_5 - 8_3, which drops into 8_1; 8_4 - 8_1_5 - 8_1 - 8_2_5 - 8_2,
    /// which drops into 8_7; 8_6's lift, when lowered, drops into 8_5, which drops into 8_4.
    /// </summary>
    public static class Assets
    {
        /// <summary>
        /// Field prefabs are registered as "Prefabs/Fields/Field" + key, and the same key strings
        /// are what the ways out name as their next field, so "3" here and "3" in field 2's right
        /// way out refer to one prefab.
        /// </summary>
        public static void Register()
        {
            Engine.RegisterScene("Boot", BuildBoot);
            Engine.RegisterScene("Title", BuildTitle);
            Engine.RegisterScene("Main", BuildMain);
            Engine.Prefab("Prefabs/Characters/Player", BuildPlayer);
            Engine.Prefab("Prefabs/Characters/Mother", root => root.AddComponent<SpriteRenderer>());
            // The enemy prefab is bare art with its controller and no collider of its own.
            Engine.Prefab("Prefabs/Characters/Enemy", root => Art(root).AddComponent<EnemyController>());
            Engine.Prefab("Prefabs/Objects/hand_lever", root =>
            {
                // Reach hangs the lever's tap trigger down from the art, so the player can reach
                // it from the walking height.
                Reach(Art(root));
                root.AddComponent<FieldEventTrigger>().TriggerEventType = TriggerEventEnum.HAND_LEVER;
            });
            Engine.Prefab("Prefabs/Objects/ofuda", BuildOfuda);
            Engine.Prefab("Prefabs/UIs/Hint", BuildHint);
            Engine.Prefab("Prefabs/UIs/Ending", BuildEnding);
            Engine.Prefab("Prefabs/Fields/FieldFalling", root =>
            {
                // y is -6, below zero, so Switcher makes a wide 8x1 way out that puts the player
                // and camera at the center, and its next key is left null.
                var switcher = Switcher(root, "Switcher", 0f, -6f, null);
                Set(root.AddComponent<FieldFallingController>(), "fieldSwitcherTrigger", switcher, "HoleTF", Art(Go("Hole", root)).transform);
            });
            Engine.Prefab("Prefabs/Fields/Field1", BuildField1);
            Field<Field2Controller>("2", "1", "3");
            Field<Field3Controller>("3", "2", "4", root =>
            {
                // The flowers outside: hands whose raised fingers tell the order of field 5's falls.
                int[] fingers = { 4, 5, 0, 2, 3, 5 };
                // Flowers sit 4 apart at height 7: i = 0 is at x -10 with 4 fingers raised, i = 5
                // at x 10 with 5.
                for (int i = 0; i < fingers.Length; i++) Hand(root, "Flower" + (i + 1), -10f + 4f * i, 7f, fingers[i]);
            });
            // Field 4 has no right way out; its only way on is the SwitcherDown that BuildField4
            // puts under the breaking floor.
            Field<Field4Controller>("4", "3", null, BuildField4);
            // Field 5 gets no side ways out; BuildField5 adds its own two bottom Switchers with
            // null keys.
            Field<Field5Controller>("5", null, null, BuildField5);
            // Falls from 5 and from 5_5_6 end here, so this field needs the FALLING_END trigger
            // that Landing lays.
            Field<Field5_5_1Controller>("5_5_1", "5_5_4", "5_5_2", Landing);
            Field<Field5_5_2Controller>("5_5_2", "5_5_1", "5_5_3");
            // The hole at x 6 is the only way on to the right, since the right side is null.
            Field<Field5_5_3Controller>("5_5_3", "5_5_2", null, root => Hole(root, 6f, "5_5_7"));
            Field<Field5_5_4Controller>("5_5_4", null, "5_5_1", root =>
            {
                // HandBlock stands at (-2, 3), on the walking line, with a solid 1x8 collider; the
                // controller holds its transform.
                Set(root.GetComponent<Field5_5_4Controller>(), "HandBlockTF", Solid(Art(Go("HandBlock", root, -2f, 3f))).transform);
                // With no left way out, the hole at x -7 is the way on to field 6.
                Hole(root, -7f, "6");
            });
            Field<Field5_5_5Controller>("5_5_5", "5_5_8", "5_5_6", BuildField5_5_5);
            Field<Field5_5_6Controller>("5_5_6", "5_5_5", null, root => Hole(root, 6f, "5_5_1"));
            Field<Field5_5_7Controller>("5_5_7", null, "5_5_8", Landing);
            Field<Field5_5_8Controller>("5_5_8", "5_5_7", "5_5_5");
            // Field 6 has no side ways out; its only exit is the hole at x 12 that BuildField6
            // adds.
            Field<Field6Controller>("6", null, null, BuildField6);
            // Both side ways out sit behind the doors BuildField7 places at x ±12, inside the
            // switchers at ±13.
            Field<Field7Controller>("7", "8_3_5", "8_7", BuildField7);
            Field<Field8_1Controller>("8_1", "8_1_5", "8_2_5", Landing);
            Field<Field8_1_5Controller>("8_1_5", "8_4", "8_1");
            Field<Field8_2Controller>("8_2", "8_2_5", null, root => Hole(root, 6f, "8_7"));
            Field<Field8_2_5Controller>("8_2_5", "8_1", "8_2");
            Field<Field8_3Controller>("8_3", null, "8_3_5", root => Hole(root, -6f, "8_1"));
            Field<Field8_3_5Controller>("8_3_5", "8_3", "7");
            Field<Field8_4Controller>("8_4", null, "8_1_5", root =>
            {
                // The lift's people stand in the way to the charm until the lift is lowered.
                var block = Go("PeopleBlock", root);
                // People is a child of PeopleBlock, and the controller gets the parent's
                // transform, so whatever it does to the block carries People with it.
                Solid(Art(Go("People", block, -3f, -3f)));
                Set(root.GetComponent<Field8_4Controller>(), "PeopleBlockTF", block.transform);
                Landing(root);
            });
            Field<Field8_5Controller>("8_5", null, null, root =>
            {
                // 8_5 is both landed in (from 8_6's shaft) and fallen out of (into 8_4), so it has
                // a Landing and a Hole.
                Landing(root);
                Hole(root, -6f, "8_4");
            });
            // BuildField8_6 adds the candle, the lever socket and the shaft down to 8_5.
            Field<Field8_6Controller>("8_6", "8_7", "9", BuildField8_6);
            Field<Field8_7Controller>("8_7", "7", "8_6", Landing);
            Field<Field9Controller>("9", "8_6", null, root =>
            {
                var enemy = Art(Go("Enemy", root));
                enemy.AddComponent<EnemyController>();
                // The enemy GameObject itself, not its controller, goes into EnemyGO; the particle
                // system sits on a separate child.
                Set(root.GetComponent<Field9Controller>(), "EnemyGO", enemy, "FallingGirlPS", Go("FallingGirl", root).AddComponent<ParticleSystem>());
                // The enemy's trigger spans x 4 to 6, from the ground to above the player's head.
                Event(root, "EnemyEmargence", TriggerEventEnum.ENEMY_EMARGENCE, 5f);
                // The way on lies beyond the enemy's start.
                Switcher(root, "SwitcherR", 50f, 3f, "1");
            });
            // The prologue runs 6 seconds over the field and right-door animation tracks plus the
            // four mother and player tracks that Timeline always adds.
            Engine.RegisterAsset("Timelines/Field1PrologueTimeline", Timeline(6f, "Field1FieldAnimationTrack", "Field1DoorRAnimationTrack"));
            // The ending timeline has only the field animation track of its own besides the four
            // character tracks.
            var ending = Timeline(8f, "Field1FieldAnimationTrack");
            // The marker sits at 8, the timeline's full duration, so OnEndingTimelineComplete
            // comes at the very end.
            ending.AddMarker("Field1FieldAnimationTrack", 8f, "OnEndingTimelineComplete");
            Engine.RegisterAsset("Timelines/Field1EndingTimeline", ending);
        }

        private static void BuildBoot()
        {
            // All boot managers share one GameObject; only the camera gets a child of its own.
            var managers = Go("Managers");
            managers.AddComponent<BootSceneController>();
            // The fade texture is a blank Texture2D.
            managers.AddComponent<SceneLoadManager>().fadeTexture = new Texture2D();
            // The background music source is an AudioSource on the managers' own object.
            Set(managers.AddComponent<SoundManager>(), "BGMAudioSource", managers.AddComponent<AudioSource>());
            managers.AddComponent<InputManager>();
            managers.AddComponent<IAPManager>();
            // The camera is a child of Managers, and CameraManager's mainCamera is the Camera on
            // that same child.
            var camera = Go("MainCamera", managers);
            Set(camera.AddComponent<CameraManager>(), "mainCamera", camera.AddComponent<Camera>());
        }

        private static void BuildTitle()
        {
            var background = Go("GodBk");
            Art(Go("GodBkLeft", background)).AddComponent<GodBkController>();
            // Only the right half has its Speed set, to -0.04; the left half keeps whatever value
            // GodBkController starts with.
            Set(Art(Go("GodBkRight", background)).AddComponent<GodBkController>(), "Speed", -0.04f);
            var canvas = Go("TitleCanvas");
            var title = canvas.AddComponent<TitleCanvasController>();
            // Clip spec "Title@NewBtnClick 0.5 AnimNewBtnClickCmp=0.5" gives a clip 0.5 s long
            // with an event calling AnimNewBtnClickCmp at 0.5, its last moment; UIAnim is the
            // canvas's Animation holding both clips.
            Set(title, "UIAnim", Clips(canvas, "Title@NewBtnClick 0.5 AnimNewBtnClickCmp=0.5", "Title@LoadBtnClick 0.5 AnimLoadBtnClickCmp=0.5"));
            Button(canvas, "NewGameButton", title, "OnClickNewGame");
            Button(canvas, "LoadGameButton", title, "OnClickLoadGame");
            // The warning starts inactive; only the Title@DataWarning clip turns it on.
            var warning = Inactive(Go("DataWarning", canvas));
            Label(warning, "WarningText", "データを消して始めますか？");
            Button(warning, "DataDeleteYesButton", title, "OnClickDataDeleteYesClick");
            Button(warning, "DataDeleteNoButton", title, "OnClickDataDelteNoClick");
            // The clip path "DataWarning" is relative to the canvas, and the key sets the warning
            // active at time 0 of this 0.3 s clip.
            Clip(canvas, "Title@DataWarning 0.3").AddKey("DataWarning", typeof(GameObject), "active", 0f, true);
            // DataKeep hides the warning at 0.3, the clip's end, so it stays shown while the clip
            // plays.
            Clip(canvas, "Title@DataKeep 0.3").AddKey("DataWarning", typeof(GameObject), "active", 0.3f, false);
        }

        private static void BuildMain()
        {
            // The scene controller and the canvas are separate root objects.
            Go("MainScene").AddComponent<MainSceneController>();
            var canvas = Go("MainCanvas");
            var main = canvas.AddComponent<MainCanvasController>();
            Go("Content", canvas);
            var hintButton = Button(canvas, "HintButton", main, "OnClickHintUIButton");
            // Child 0 is the label that Editor.Button creates as the button's first child, so the
            // outline goes on the label's text.
            hintButton.transform.GetChild(0).gameObject.AddComponent<Outline>();
            var howTo = Go("HowToText", canvas);
            // An empty path keys the HowToText object itself, switching its Text on at time 0.
            Clip(howTo, "HowTo@Show 0.5").AddKey("", typeof(Text), "enabled", 0f, true);
            // CanvasAnim is the canvas's Animation with one 0.3 s clip whose AnimHintUIShowEvent
            // fires at 0.1.
            Set(main, "CanvasAnim", Clips(canvas, "HintBtn@Click 0.3 AnimHintUIShowEvent=0.1"), "HintButton", hintButton, "HowToText", howTo.AddComponent<Text>());
        }

        private static void BuildPlayer(GameObject root)
        {
            root.AddComponent<SpriteRenderer>();
            // The player's box is 1 wide and 1.5 tall.
            root.AddComponent<BoxCollider2D>().size = new Vector2(1f, 1.5f);
            root.AddComponent<Rigidbody2D>();
            // The lamp shows from the start; the notice, 1.5 above the player, and the held lever
            // start hidden.
            Set(root.AddComponent<PlayerController>(), "LampGO", Art(Go("Lamp", root)), "NoticeGO", Inactive(Art(Go("Notice", root, 0f, 1.5f))),
                "HandLeverGO", Inactive(Art(Go("HandLever", root))));
        }

        private static void BuildOfuda(GameObject root)
        {
            // Reach puts the charm's tap trigger 1.5 x 6 and lowered by 2, so it reaches down from
            // where the charm hangs.
            Reach(root);
            root.AddComponent<FieldEventTrigger>().TriggerEventType = TriggerEventEnum.OFUDA;
            // The charm's sound source loops.
            root.AddComponent<AudioSource>().loop = true;
            // Ofuda@Peeloff lasts 1 s and calls OnAnimationPeeloffCmp at its end.
            Clips(root, "Ofuda@Peeloff 1 OnAnimationPeeloffCmp=1");
            var burning = Go("Burning", root);
            // The burning effect is two particle systems, the parent on Burning and the child on
            // its Sparks child, and the controller also holds Burning's transform to place them.
            Set(root.AddComponent<OfudaController>(), "BurningPSTF", burning.transform, "OfudaSR", root.AddComponent<SpriteRenderer>(),
                "ParentBurningPS", burning.AddComponent<ParticleSystem>(), "ChildBurningPS", Go("Sparks", burning).AddComponent<ParticleSystem>());
        }

        private static void BuildHint(GameObject root)
        {
            var hint = root.AddComponent<HintUIController>();
            // Each key-count clip lasts 0.5 s, calls AnimChangekeyCountEvent halfway at 0.25 and
            // AnimChangeKeyCountCmp at the end.
            Clips(root, "HintUI@In 0.5 AnimInCmp=0.5", "HintUI@ChangeKeyCountUp 0.5 AnimChangekeyCountEvent=0.25 AnimChangeKeyCountCmp=0.5",
                "HintUI@ChangeKeyCountDown 0.5 AnimChangekeyCountEvent=0.25 AnimChangeKeyCountCmp=0.5", "HintUI@ShowHint 1 AnimShowHintCmp=1");
            Go("Background", root).AddComponent<Image>();
            // With a null target, Editor.Button adds no click listener; the one added next calls a
            // controller on the button's own GameObject.
            var tweet = Button(root, "GetKeyByTweetButton", null, null);
            tweet.onClick.AddPersistentListener(tweet.gameObject.AddComponent<TwitterButtonUIController>(), "OnClickTweet");
            // TextList holds a single label, and RemoveAdByKeyButton is the purchase button named
            // RemoveAdButton with product id purchase_5.
            Set(hint, "KeyCountValueText", Label(root, "KeyCountValue", "0"), "HintText", Label(root, "HintText", string.Empty),
                "TextList", new[] { Label(root, "Message", "鍵を使うとヒントが見られます") },
                "GetHintByKeyButton", Button(root, "GetHintByKeyButton", hint, "OnClickGetHintByKey", true),
                "GetKeyByTweetButton", tweet, "RemoveAdByKeyButton", IAPButton(root, "RemoveAdButton", "purchase_5"));
            // passAnim is true, so the click passes this button's own Animation, holding its
            // BtnClick clip, to the hint controller.
            Button(root, "GetKeyByMovieButton", hint, "OnClickGetKeyByMovie", true);
            IAPButton(root, "BuyKeysButton", "purchase_4");
            Button(root, "RestoreButton", hint, "OnClickRestore", true);
            Button(root, "DeveloperButton", hint, "OnClickKojiroHashida", true);
            Button(root, "TitleButton", hint, "OnClickTitle", true);
        }

        private static void BuildEnding(GameObject root)
        {
            var ending = root.AddComponent<EndingUIController>();
            Clips(root, "EndingUI@In 1");
            Label(root, "Message", "おしまい");
            // The three fundraising buttons go into the array in order, with ids purchase_1,
            // purchase_2 and purchase_3.
            Set(ending, "FundraisingButtons", new[] { IAPButton(root, "Fundraising1Button", "purchase_1"), IAPButton(root, "Fundraising2Button", "purchase_2"), IAPButton(root, "Fundraising3Button", "purchase_3") });
            var tweet = Button(root, "TweetButton", null, null);
            tweet.onClick.AddPersistentListener(tweet.gameObject.AddComponent<TwitterButtonUIController>(), "OnClickTweet");
            // The title button passes its own Animation, as the hint screen's buttons do.
            Button(root, "TitleButton", ending, "OnClickTitle", true);
        }

        /// <summary>
        /// Field 1 is laid out here, not through Field&lt;T&gt;; its controller is added here and
        /// holds the left way out's collider.
        /// </summary>
        private static void BuildField1(GameObject root)
        {
            root.AddComponent<Animator>();
            var clamp = root.AddComponent<PolygonCollider2D>();
            // The polygon collider starts disabled and goes to the controller as ClampLBoxColl.
            clamp.enabled = false;
            // The doors at x ±12 stand inside the ways out at ±13, so each blocks its side until
            // something moves or hides it.
            Set(root.AddComponent<Field1Controller>(), "DoorR_GO", Door(root, "DoorR", 12f), "DoorL_GO", Door(root, "DoorL", -12f), "ClampLBoxColl", clamp,
                "SwitcherTriggerL", Switcher(root, "SwitcherL", -13f, 3f, "9").GetComponent<BoxCollider2D>());
            Switcher(root, "SwitcherR", 13f, 3f, "2");
        }

        private static void BuildField4(GameObject root)
        {
            // FallingTop gets its collider here, before Art, so the transform the controller holds
            // carries both.
            var top = Go("FallingTop", root, 0f, 9f);
            top.AddComponent<BoxCollider2D>();
            Set(root.GetComponent<Field4Controller>(), "FallingFloorTF", Art(Go("FallingFloor", root, 10f, 1.5f)).transform,
                "FallingTopTF", Art(top).transform, "LampGO", Art(Go("Lamp", root, 0f, 8f)));
            Event(root, "EnemyEmargence", TriggerEventEnum.ENEMY_EMARGENCE, 5f);
            Event(root, "BreakFloor", TriggerEventEnum.BREAK_FLOOR, 10f);
            Landing(root);
            // The down way out sits right under the falling floor at x 10, and being below zero it
            // sends the player to field 5's center.
            Switcher(root, "SwitcherDown", 10f, -10f, "5");
        }

        /// <summary>Two hands with the poses: pose N raises N fingers, so the order of the falls is 4, 5, 0, 2, 3, 5 fingers.</summary>
        private static void BuildField5(GameObject root)
        {
            var hands = new HandDataClass[6];
            // Finger k of pose i is raised when i > k, so pose 0 raises none and pose 2 gives
            // {true, true, false, false, false}.
            for (int i = 0; i < hands.Length; i++) hands[i] = new HandDataClass { FingerIsEnabled = new[] { i > 0, i > 1, i > 2, i > 3, i > 4 } };
            // Both hands start with no fingers raised, high at (±8, 8); the down ways out at (±8,
            // -10) have null keys and sit under the falling-start triggers at x ±8.
            Set(root.GetComponent<Field5Controller>(), "HandDataList", hands, "HandRTF", Hand(root, "HandR", 8f, 8f, 0), "HandLTF", Hand(root, "HandL", -8f, 8f, 0),
                "FieldSwitcherTriggerR", Switcher(root, "SwitcherR", 8f, -10f, null), "FieldSwitcherTriggerL", Switcher(root, "SwitcherL", -8f, -10f, null));
            Event(root, "FallingStartEventTriggerR", TriggerEventEnum.FALLING_START, 8f);
            Event(root, "FallingStartEventTriggerL", TriggerEventEnum.FALLING_START, -8f);
            Landing(root);
        }

        /// <summary>The black hand hangs down and stands in the way until its rope is pulled.</summary>
        private static void BuildField5_5_5(GameObject root)
        {
            var hand = Go("Hand", root, 3f, 10f);
            // The hand hangs from y 10 and Palm is 7 below, at field height 3 where the player
            // walks; its solid collider is what blocks the way.
            Solid(Art(Go("Palm", hand, 0f, -7f)));
            // Vector3.down * 1.55 is (0, -1.55, 0): over 1 s the palm rises from -7 to -1.55 under
            // the hand, 8.45 up in the field, above the player.
            Clip(hand, "Field5_5Hand@uping 1").AddKey("Palm", typeof(Transform), "localPosition", 1f, Vector3.down * 1.55f);
            Set(root.GetComponent<Field5_5_5Controller>(), "HandTF", hand.transform);
            // The rope is a tap trigger with its own art at x -3, left of the hand at x 3.
            Art(Event(root, "HandRope", TriggerEventEnum.TAP_ACTION, -3f));
        }

        /// <summary>
        /// Seven hands, each on a rope before a picture, named left to right as the hint lists them;
        /// No follows しりとり from とうきょうたわー (わし, ししまい, いす, すぺーすしゃとる, るんば, ばいおりん).
        /// </summary>
        private static void BuildField6(GameObject root)
        {
            string[] pictures = { "ししまい", "とうきょうたわー", "るんば", "すぺーすしゃとる", "ばいおりん", "いす", "わし" };
            // Picture i and hand i share x = -9 + 3i, from -9 to 9, and the hand's No is order[i]:
            // the second picture, at x -6, is No 0.
            int[] order = { 2, 0, 5, 4, 6, 3, 1 };
            var hands = new Field6HandClass[7];
            for (int i = 0; i < hands.Length; i++)
            {
                Art(Go(pictures[i], root, -9f + 3f * i, 9f));
                var group = Event(root, "Hand" + i, TriggerEventEnum.TAP_ACTION, -9f + 3f * i);
                // Each hand group carries two FieldEventTriggers, the TAP_ACTION from Event and a
                // HAND_COLLISION.
                group.AddComponent<FieldEventTrigger>().TriggerEventType = TriggerEventEnum.HAND_COLLISION;
                var sway = Go("Sway", group);
                sway.AddComponent<Animator>();
                // HandTF sits 2 above its Sway parent, which has the Animator, so a swing of Sway
                // carries the hand.
                hands[i] = new Field6HandClass { No = order[i], HandTF = Art(Go("HandTF", sway, 0f, 2f)).transform };
            }
            // FallingBottom, at (12, 0), stands right over the hole at x 12.
            var bottom = Go("FallingBottom", root, 12f, 0f);
            bottom.AddComponent<BoxCollider2D>();
            var top = Go("FallingTop", root, 0f, 9f);
            top.AddComponent<PolygonCollider2D>();
            // The hand curve is linear, 0 at time 0 to 1 at time 1.
            Set(root.GetComponent<Field6Controller>(), "HandList", hands, "HandAnimCurve", new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, 1f)),
                "FallingBottomTF", Art(bottom).transform, "FallingTopTF", Art(top).transform);
            Landing(root);
            Hole(root, 12f, "7");
        }

        /// <summary>Three tiles on the wall and three cushions named Slot1..Slot3; a door at each side.</summary>
        private static void BuildField7(GameObject root)
        {
            var tiles = new Transform[3];
            for (int i = 0; i < tiles.Length; i++)
            {
                // Tiles sit 2 apart at x 0, 2 and 4, height 8; the cushions Slot1..Slot3 are tap
                // triggers at x -9, -6 and -3.
                tiles[i] = Art(Go("Tile" + i, root, 2f * i, 8f)).transform;
                Art(Event(root, "Slot" + (i + 1), TriggerEventEnum.TAP_ACTION, -9f + 3f * i));
            }
            var top = Go("FallingTop", root, 0f, 9f);
            top.AddComponent<BoxCollider2D>();
            Set(root.GetComponent<Field7Controller>(), "PuzzleList", tiles, "FallingTopTF", Art(top).transform,
                "DoorRAnim", Opening(Door(root, "DoorR", 12f)), "DoorLAnim", Opening(Door(root, "DoorL", -12f)));
            Landing(root);
        }

        /// <summary>The lift: a candle, the lever's socket, then the shaft, which lets the player fall only while the lift is down.</summary>
        private static void BuildField8_6(GameObject root)
        {
            // The candle is a FIRE trigger with art at x -9.
            Art(Event(root, "Candle", TriggerEventEnum.FIRE, -9f));
            // The socket trigger at x -5 sits under the HandLever art at (-5, 5).
            Event(root, "Socket", TriggerEventEnum.HAND_LEVER_SET, -5f);
            // The lever's clips move the lift's rope to where the field puts it for each lever state.
            Clip(root, "Field8_6@HandLeverUp 1 AnimRiftUpStart=0 OnAnimationHanLeverUpCmp=1").AddKey("Rope", typeof(Transform), "localPosition", 1f, new Vector3(0.09f, 10f));
            // Up puts the rope at y 10 and down at y -5.6, both after 1 s, with start events at 0
            // and completion events at 1.
            Clip(root, "Field8_6@HandLeverDown 1 AnimRiftDownStart=0 OnAnimationHanLeverDownCmp=1").AddKey("Rope", typeof(Transform), "localPosition", 1f, new Vector3(0.09f, -5.6f));
            Set(root.GetComponent<Field8_6Controller>(), "HandLeverSR", Art(Go("HandLever", root, -5f, 5f)).GetComponent<SpriteRenderer>(), "RopeTF", Art(Go("Rope", root)).transform);
            // The shaft is a hole at x 2 leading to 8_5.
            Hole(root, 2f, "8_5");
        }

        /// <summary>A field prefab: its script, its ways out at the sides (null for none) and what else it holds.</summary>
        private static void Field<T>(string key, string left, string right, System.Action<GameObject> build = null) where T : Component
        {
            // The order matters: T is added before build so a builder's GetComponent<T>() finds
            // it, and the side ways out are added after build.
            Engine.Prefab("Prefabs/Fields/Field" + key, root =>
            {
                root.AddComponent<T>();
                build?.Invoke(root);
                // A left way out at x -13 gives the next field a RIGHT player and camera position,
                // so the player comes in from the facing side.
                if (left != null) Switcher(root, "SwitcherL", -13f, 3f, left);
                if (right != null) Switcher(root, "SwitcherR", 13f, 3f, right);
            });
        }

        /// <summary>
        /// A way out: at a side (tall), to the facing side of the next field; below (y &lt; 0, wide), to
        /// its center, falling.
        /// </summary>
        private static FieldSwitcherTrigger Switcher(GameObject field, string name, float x, float y, string nextFieldKey)
        {
            var go = Go(name, field, x, y);
            // Below zero a way out is 8 wide and 1 tall; at a side it is 1 wide and 20 tall, so
            // the player can't pass it at any height.
            Trigger(go, y < 0f ? 8f : 1f, y < 0f ? 1f : 20f);
            // Below wins over side: (8, -10) gives CENTER, (-13, 3) gives RIGHT, and (13, 3) gives
            // LEFT, for both player and camera.
            return Set(go.AddComponent<FieldSwitcherTrigger>(), "NextFieldKey", nextFieldKey,
                "NextPlayerPositionType", y < 0f ? PlayerPositionEnum.CENTER : x < 0f ? PlayerPositionEnum.RIGHT : PlayerPositionEnum.LEFT,
                "NextCameraPositionType", y < 0f ? CameraPositionEnum.CENTER : x < 0f ? CameraPositionEnum.RIGHT : CameraPositionEnum.LEFT);
        }

        /// <summary>A trigger of the field from the ground up to above the player's head.</summary>
        private static GameObject Event(GameObject field, string name, TriggerEventEnum type, float x)
        {
            var go = Go(name, field, x, 3f);
            // Centered at y 3 and 6 tall, the trigger spans y 0 to 6, which holds the player's
            // walking height of 3.09.
            Trigger(go, 2f, 6f);
            go.AddComponent<FieldEventTrigger>().TriggerEventType = type;
            return go;
        }

        /// <summary>A hole: the player entering it falls to the way out below, which leads to the key.</summary>
        private static void Hole(GameObject field, float x, string nextFieldKey)
        {
            // The falling-start trigger and the way out below share x, so the player drops
            // straight from one into the other at y -10.
            Event(field, "FallingStart", TriggerEventEnum.FALLING_START, x);
            Switcher(field, "SwitcherDown", x, -10f, nextFieldKey);
        }

        /// <summary>Where a fall into the field ends: a thin trigger under the start position.</summary>
        private static void Landing(GameObject field)
        {
            var go = Go("FallingEnd", field, 0f, 1f);
            // The trigger is 6 wide and 0.2 tall at y 1, spanning x -3 to 3 under the start
            // position.
            Trigger(go, 6f, 0.2f);
            go.AddComponent<FieldEventTrigger>().TriggerEventType = TriggerEventEnum.FALLING_END;
        }

        /// <summary>Five fingers, each a sprite with its folded sprite as child; the first ones raised.</summary>
        private static Transform Hand(GameObject field, string name, float x, float y, int raised)
        {
            var hand = Go(name, field, x, y);
            for (int i = 0; i < 5; i++)
            {
                // Fingers sit 0.4 apart from x -0.8 to 0.8; with raised 2, only Finger0 and
                // Finger1 show, and each Off child starts hidden.
                var finger = Art(Go("Finger" + i, hand, 0.4f * i - 0.8f));
                finger.GetComponent<SpriteRenderer>().enabled = i < raised;
                Art(Go("Off", finger)).GetComponent<SpriteRenderer>().enabled = false;
            }
            return hand.transform;
        }

        /// <summary>A door at a side that stands in the way.</summary>
        private static GameObject Door(GameObject field, string name, float x)
        {
            // At y 3 the 8-tall solid spans y -1 to 7, covering the walking height.
            return Solid(Art(Go(name, field, x, 3f)));
        }

        /// <summary>The door's animator: its "DoorOpen" state hides the door and lets the player by.</summary>
        private static Animator Opening(GameObject door)
        {
            var open = new AnimationClip { name = "DoorOpen" };
            // Both keys sit at time 0 with an empty path, so as soon as the state plays, the
            // door's own sprite and collider are off.
            open.AddKey("", typeof(SpriteRenderer), "enabled", 0f, false);
            open.AddKey("", typeof(BoxCollider2D), "enabled", 0f, false);
            var animator = door.AddComponent<Animator>();
            animator.AddState(open);
            return animator;
        }

        /// <summary>Blank art: the sprite the object would show.</summary>
        private static GameObject Art(GameObject go)
        {
            go.AddComponent<SpriteRenderer>();
            return go;
        }

        /// <summary>A solid collider, the player's height and more, that stands in the player's way.</summary>
        private static GameObject Solid(GameObject go)
        {
            // The collider is 1 wide and 8 tall around the object's center.
            go.AddComponent<BoxCollider2D>().size = new Vector2(1f, 8f);
            return go;
        }

        /// <summary>A tap target hung up high: its trigger reaches down to the player.</summary>
        private static void Reach(GameObject go)
        {
            // A 6-tall trigger centered 2 below the object spans 5 below it to 1 above it.
            Trigger(go, 1.5f, 6f).offset = new Vector2(0f, -2f);
        }

        private static Button IAPButton(GameObject parent, string name, string purchaseId)
        {
            // The button has no click target of its own; the product id rides on its
            // IAPButtonUIController.
            var button = Button(parent, name, null, null);
            Set(button.gameObject.AddComponent<IAPButtonUIController>(), "PurchaseID", purchaseId);
            return button;
        }

        /// <summary>The field 1 timelines: the field's tracks plus the mother's and the player's.</summary>
        private static PlayableAsset Timeline(float duration, params string[] fieldTracks)
        {
            var timeline = new PlayableAsset { name = "Timeline", duration = duration };
            // Field tracks come first in the order given, then the four mother and player tracks.
            foreach (var track in fieldTracks) timeline.AddTrack(track);
            foreach (var track in new[] { "Field1MotherPositionTrack", "Field1MotherAnimationTrack", "Field1PlayerPositionTrack", "Field1PlayerAnimationTrack" }) timeline.AddTrack(track);
            return timeline;
        }
    }
}
