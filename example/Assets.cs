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
    /// </summary>
    public static class Assets
    {
        public static void Register()
        {
            Engine.RegisterScene("Boot", BuildBoot);
            Engine.RegisterScene("Title", BuildTitle);
            Engine.RegisterScene("Main", BuildMain);
            Engine.Prefab("Prefabs/Characters/Player", BuildPlayer);
            Engine.Prefab("Prefabs/Characters/Mother", root => root.AddComponent<SpriteRenderer>());
            Engine.Prefab("Prefabs/Characters/Enemy", root => root.AddComponent<EnemyController>());
            Engine.Prefab("Prefabs/Objects/hand_lever", root =>
            {
                Trigger(root, 1.5f, 1.5f);
                root.AddComponent<FieldEventTrigger>().TriggerEventType = TriggerEventEnum.HAND_LEVER;
            });
            Engine.Prefab("Prefabs/Objects/ofuda", BuildOfuda);
            Engine.Prefab("Prefabs/UIs/Hint", BuildHint);
            Engine.Prefab("Prefabs/UIs/Ending", BuildEnding);
            Engine.Prefab("Prefabs/Fields/Field1", BuildField1);
            Engine.Prefab("Prefabs/Fields/Field2", root =>
            {
                root.AddComponent<Field2Controller>();
                Switcher(root, "SwitcherL", -12f, 3f, "1", PlayerPositionEnum.RIGHT, CameraPositionEnum.RIGHT);
            });
            Engine.Prefab("Prefabs/Fields/FieldFalling", root =>
            {
                var switcher = Switcher(root, "Switcher", 0f, -6f, null, PlayerPositionEnum.CENTER, CameraPositionEnum.CENTER);
                Set(root.AddComponent<FieldFallingController>(), "fieldSwitcherTrigger", switcher, "HoleTF", Go("Hole", root).transform);
            });
            Engine.RegisterAsset("Timelines/Field1PrologueTimeline", Timeline(6f, "Field1FieldAnimationTrack", "Field1DoorRAnimationTrack"));
            var ending = Timeline(8f, "Field1FieldAnimationTrack");
            ending.AddMarker("Field1FieldAnimationTrack", 8f, "OnEndingTimelineComplete");
            Engine.RegisterAsset("Timelines/Field1EndingTimeline", ending);
        }

        private static void BuildBoot()
        {
            var managers = Go("Managers");
            managers.AddComponent<BootSceneController>();
            managers.AddComponent<SceneLoadManager>().fadeTexture = new Texture2D();
            Set(managers.AddComponent<SoundManager>(), "BGMAudioSource", managers.AddComponent<AudioSource>());
            managers.AddComponent<InputManager>();
            managers.AddComponent<IAPManager>();
            var camera = Go("MainCamera", managers);
            Set(camera.AddComponent<CameraManager>(), "mainCamera", camera.AddComponent<Camera>());
        }

        private static void BuildTitle()
        {
            var canvas = Go("TitleCanvas");
            var title = canvas.AddComponent<TitleCanvasController>();
            Set(title, "UIAnim", Clips(canvas, "Title@NewBtnClick 0.5 AnimNewBtnClickCmp=0.5", "Title@LoadBtnClick 0.5 AnimLoadBtnClickCmp=0.5"));
            Button(canvas, "NewGameButton", title, "OnClickNewGame");
            Button(canvas, "LoadGameButton", title, "OnClickLoadGame");
            var warning = Inactive(Go("DataWarning", canvas));
            Label(warning, "WarningText", "データを消して始めますか？");
            Button(warning, "DataDeleteYesButton", title, "OnClickDataDeleteYesClick");
            Button(warning, "DataDeleteNoButton", title, "OnClickDataDelteNoClick");
            Clip(canvas, "Title@DataWarning 0.3").AddKey("DataWarning", typeof(GameObject), "active", 0f, true);
            Clip(canvas, "Title@DataKeep 0.3").AddKey("DataWarning", typeof(GameObject), "active", 0.3f, false);
        }

        private static void BuildMain()
        {
            Go("MainScene").AddComponent<MainSceneController>();
            var canvas = Go("MainCanvas");
            var main = canvas.AddComponent<MainCanvasController>();
            Go("Content", canvas);
            var hintButton = Button(canvas, "HintButton", main, "OnClickHintUIButton");
            hintButton.transform.GetChild(0).gameObject.AddComponent<Outline>();
            var howTo = Go("HowToText", canvas);
            Clip(howTo, "HowTo@Show 0.5").AddKey("", typeof(Text), "enabled", 0f, true);
            Set(main, "CanvasAnim", Clips(canvas, "HintBtn@Click 0.3 AnimHintUIShowEvent=0.1"), "HintButton", hintButton, "HowToText", howTo.AddComponent<Text>());
        }

        private static void BuildPlayer(GameObject root)
        {
            root.AddComponent<SpriteRenderer>();
            root.AddComponent<BoxCollider2D>().size = new Vector2(1f, 1.5f);
            root.AddComponent<Rigidbody2D>();
            Set(root.AddComponent<PlayerController>(), "LampGO", Go("Lamp", root), "NoticeGO", Inactive(Go("Notice", root, 0f, 1.5f)), "HandLeverGO", Inactive(Go("HandLever", root)));
        }

        private static void BuildOfuda(GameObject root)
        {
            Trigger(root, 1.5f, 1.5f);
            root.AddComponent<FieldEventTrigger>().TriggerEventType = TriggerEventEnum.OFUDA;
            root.AddComponent<AudioSource>().loop = true;
            Clips(root, "Ofuda@Peeloff 1 OnAnimationPeeloffCmp=1");
            var burning = Go("Burning", root);
            Set(root.AddComponent<OfudaController>(), "BurningPSTF", burning.transform, "OfudaSR", root.AddComponent<SpriteRenderer>(),
                "ParentBurningPS", burning.AddComponent<ParticleSystem>(), "ChildBurningPS", Go("Sparks", burning).AddComponent<ParticleSystem>());
        }

        private static void BuildHint(GameObject root)
        {
            var hint = root.AddComponent<HintUIController>();
            Clips(root, "HintUI@In 0.5 AnimInCmp=0.5", "HintUI@ChangeKeyCountUp 0.5 AnimChangekeyCountEvent=0.25 AnimChangeKeyCountCmp=0.5",
                "HintUI@ChangeKeyCountDown 0.5 AnimChangekeyCountEvent=0.25 AnimChangeKeyCountCmp=0.5", "HintUI@ShowHint 1 AnimShowHintCmp=1");
            Go("Background", root).AddComponent<Image>();
            var tweet = Button(root, "GetKeyByTweetButton", null, null);
            tweet.onClick.AddPersistentListener(tweet.gameObject.AddComponent<TwitterButtonUIController>(), "OnClickTweet");
            Set(hint, "KeyCountValueText", Label(root, "KeyCountValue", "0"), "HintText", Label(root, "HintText", string.Empty),
                "TextList", new[] { Label(root, "Message", "鍵を使うとヒントが見られます") },
                "GetHintByKeyButton", Button(root, "GetHintByKeyButton", hint, "OnClickGetHintByKey", true),
                "GetKeyByTweetButton", tweet, "RemoveAdByKeyButton", IAPButton(root, "RemoveAdButton", "purchase_5"));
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
            Set(ending, "FundraisingButtons", new[] { IAPButton(root, "Fundraising1Button", "purchase_1"), IAPButton(root, "Fundraising2Button", "purchase_2"), IAPButton(root, "Fundraising3Button", "purchase_3") });
            var tweet = Button(root, "TweetButton", null, null);
            tweet.onClick.AddPersistentListener(tweet.gameObject.AddComponent<TwitterButtonUIController>(), "OnClickTweet");
            Button(root, "TitleButton", ending, "OnClickTitle", true);
        }

        private static void BuildField1(GameObject root)
        {
            root.AddComponent<Animator>();
            var clamp = root.AddComponent<PolygonCollider2D>();
            clamp.enabled = false;
            var doorL = Go("DoorL", root, -12f);
            Set(root.AddComponent<Field1Controller>(), "DoorR_GO", Go("DoorR", root, 12f), "DoorL_GO", doorL, "ClampLBoxColl", clamp,
                "SwitcherTriggerL", Switcher(root, "SwitcherL", -13f, 3f, "9", PlayerPositionEnum.RIGHT, CameraPositionEnum.RIGHT).GetComponent<BoxCollider2D>());
            Switcher(root, "SwitcherR", 13f, 3f, "2", PlayerPositionEnum.LEFT, CameraPositionEnum.LEFT);
        }

        /// <summary>A way out: a tall trigger at a side (x, 3), or a wide one below (0, y).</summary>
        public static FieldSwitcherTrigger Switcher(GameObject field, string name, float x, float y, string nextFieldKey, PlayerPositionEnum player, CameraPositionEnum camera)
        {
            var go = Go(name, field, x, y);
            Trigger(go, x == 0f ? 30f : 1f, x == 0f ? 1f : 20f);
            return Set(go.AddComponent<FieldSwitcherTrigger>(), "NextFieldKey", nextFieldKey, "NextPlayerPositionType", player, "NextCameraPositionType", camera);
        }

        public static Button IAPButton(GameObject parent, string name, string purchaseId)
        {
            var button = Button(parent, name, null, null);
            Set(button.gameObject.AddComponent<IAPButtonUIController>(), "PurchaseID", purchaseId);
            return button;
        }

        /// <summary>The field 1 timelines: the field's tracks plus the mother's and the player's.</summary>
        private static PlayableAsset Timeline(float duration, params string[] fieldTracks)
        {
            var timeline = new PlayableAsset { name = "Timeline", duration = duration };
            foreach (var track in fieldTracks) timeline.AddTrack(track);
            foreach (var track in new[] { "Field1MotherPositionTrack", "Field1MotherAnimationTrack", "Field1PlayerPositionTrack", "Field1PlayerAnimationTrack" }) timeline.AddTrack(track);
            return timeline;
        }
    }
}
