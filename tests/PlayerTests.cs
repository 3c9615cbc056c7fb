/*
 * Drives a loaded game through touch input and scripted moves. It checks the player's walking and
 * jumping, the chain of field puzzles (breaking floors, right and wrong sides, hands, tiles, a
 * lever and a charm) and the save flags each step sets. Each test starts from Game.LoadIn with a
 * field key and moves the player onto named trigger objects with Game.MoveTo. It taps and advances
 * time with Engine.Run or Game.RunUntil, then asserts on DataManager flags, the player's animation
 * and position type, and found objects. Pick, TapHand and TapSlot bundle the move-and-tap steps
 * the tests repeat.
 */
using System;
using System.Linq;
using Brimelin.Class;
using Brimelin.Enemy;
using Brimelin.Enum;
using Brimelin.Manager;
using Example;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class PlayerTests : GameTest
    {
        /// <summary>
        /// Screen point where every synthetic press in these tests starts.
        /// </summary>
        private static readonly Vector2 Center = new Vector2(540f, 960f);

        /// <summary>
        /// True while an object named Notice exists anywhere in the scene.
        /// </summary>
        private static bool Notice { get { return Engine.FindAll<Transform>().Any(t => t.name == "Notice"); } }

        [Fact]
        public void ASwipeWalksAndATapJumpsAndTheFirstOfEachIsSaved()
        {
            Game.LoadIn("2");
            Input.Press(Center);
            Engine.Frame();
            // A drag of 60 px right and 10 px up counts as a rightward swipe; held for 1 s it
            // carries the player along the ground at y 3.09.
            Input.Move(Center + new Vector2(60f, 10f));
            Engine.Run(1f);
            Assert.InRange(Player.transform.position.x, 4.5f, 5.1f);
            Assert.Equal(3.09f, Player.transform.position.y, 3);
            Assert.True(DataManager.IsHowToWalkShowed);
            // Releasing ends the walk: x is read one frame after release, and the following half
            // second must not move the player.
            Input.Release();
            Engine.Frame();
            float x = Player.transform.position.x;
            Engine.Run(0.5f);
            Assert.Equal(x, Player.transform.position.x);

            // A press held longer than a tap is no tap.
            Input.Press(Center);
            Engine.Run(0.5f);
            Input.Release();
            Engine.Frame();
            // The long press leaves the player idle and sets no jump flag.
            Assert.Equal(PlayereAnimationEnum.IDLE, PlayerController.CurrentPlayerAnimType);
            Assert.False(DataManager.IsHowToWalkJumped);

            Game.Tap();
            Assert.Equal(PlayereAnimationEnum.JUMP, PlayerController.CurrentPlayerAnimType);
            Assert.True(DataManager.IsHowToWalkJumped);
            // 0.22 s after the tap the player is near the top of the jump, about 1.4 above the
            // ground; by 0.62 s he is back on the ground and idle.
            Engine.Run(0.22f);
            Assert.InRange(Player.transform.position.y, 4.4f, 4.6f);
            Engine.Run(0.4f);
            Assert.Equal(3.09f, Player.transform.position.y, 3);
            Assert.Equal(PlayereAnimationEnum.IDLE, PlayerController.CurrentPlayerAnimType);
        }

        [Fact]
        public void Field4sEnemyAppearsThenTheFloorBreaksUnderThePlayer()
        {
            Game.LoadIn("4");
            // Stepping on the break spot before the enemy has appeared leaves the floor whole and
            // the player idle.
            Game.MoveTo("BreakFloor");
            Assert.Equal(PlayereAnimationEnum.IDLE, PlayerController.CurrentPlayerAnimType);
            Assert.False(DataManager.IsField4BreakedFloor);

            Game.MoveTo("EnemyEmargence", 0.5f);
            var enemy = Engine.FindAll<EnemyController>().Single();
            Assert.InRange(enemy.transform.position.x, 47f, 50f);
            // The enemy's entrance vibrates the device once and puts a Lamp under the field's
            // clone.
            Assert.Equal(1, Handheld.VibrateCount);
            Assert.Contains(Engine.FindAll<Transform>(), t => t.name == "Lamp" && t.parent.name == "Field4(Clone)");

            Game.MoveTo("BreakFloor");
            Assert.True(DataManager.IsField4BreakedFloor);
            Assert.Equal(PlayereAnimationEnum.FALLING, PlayerController.CurrentPlayerAnimType);
            float enemyX = enemy.transform.position.x;
            // While the player falls to field 5 the enemy does not move, and the falling floor
            // ends below y -10.
            Game.RunUntil(() => DataManager.CurrentFieldKey == "5");
            Assert.Equal(enemyX, enemy.transform.position.x);
            Assert.True(Game.Find<Transform>("FallingFloor").position.y < -10f);
        }

        [Fact]
        public void Field5LeadsOnAfterSixRightSidesAndBackToField4AfterAWrongOne()
        {
            Game.LoadIn("5");
            // One right side keeps the player in field 5; a wrong one sends him back to field 4,
            // which is loaded anew.
            Pick(true);
            Assert.Equal("5", DataManager.CurrentFieldKey);
            Pick(false);
            Assert.Equal("4", DataManager.CurrentFieldKey);
            Assert.NotNull(Engine.FindAll<Field4Controller>().SingleOrDefault());

            // Field 4 leads down to field 5 again, where the count starts over.
            Game.MoveTo("EnemyEmargence");
            Game.MoveTo("BreakFloor");
            Game.WaitForField<Field5Controller>();
            // Six right sides in a row are needed: the first five land in field 5 again, the sixth
            // in 5_5_1.
            for (int i = 0; i < 6; i++)
            {
                Pick(true);
                Assert.Equal(i < 5 ? "5" : "5_5_1", DataManager.CurrentFieldKey);
            }
            Assert.NotNull(Engine.FindAll<Field5_5_1Controller>().SingleOrDefault());
            Assert.Equal(PlayereAnimationEnum.IDLE, PlayerController.CurrentPlayerAnimType);
        }

        /// <summary>
        /// Moves the player onto the falling trigger on the right or wrong side and waits until the
        /// fall is fully over. Which side is right is read from SwitcherR: if its NextFieldKey is
        /// "4", the left side is the right one. The wait needs the falling field to appear first.
        /// It then needs that field to be gone, with the player idle, the switch animation ended, a
        /// player present and touch enabled, so the next Pick starts from a playable state.
        /// </summary>
        private static void Pick(bool right)
        {
            bool rightIsCorrect = Game.Find<FieldSwitcherTrigger>("SwitcherR").NextFieldKey != "4";
            Game.MoveTo(rightIsCorrect == right ? "FallingStartEventTriggerR" : "FallingStartEventTriggerL");
            Assert.Equal(PlayereAnimationEnum.FALLING, PlayerController.CurrentPlayerAnimType);
            Game.RunUntil(() => Engine.FindAll<FieldFallingController>().Any());
            Game.RunUntil(() => !Engine.FindAll<FieldFallingController>().Any() && PlayerController.CurrentPlayerAnimType == PlayereAnimationEnum.IDLE
                && SceneLoadManager.IsSwitchAnimationEnded && Player != null && Player.IsTouchControllEnabled);
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void TheHandRaisedIn5_5_5IsKeptOnlyWhenThePlayerDidNotDieOnTheWay(bool dies)
        {
            Game.LoadIn("5_5_5");
            // The hand stands in the way until its rope is pulled.
            Program.Run(new[] { "swipe", "right", "3" });
            Assert.InRange(Player.transform.position.x, 1.8f, 2f);
            Game.MoveTo("HandRope");
            Game.Tap();
            // Pulling the rope sets only the pending flag. The lasting flag is still false, the
            // palm's collider is off, one enemy is present and the player stands in the centre.
            Assert.True(DataManager.IsField5_5HandUpedFlag);
            Assert.False(DataManager.IsField5_5HandUped);
            Assert.False(Game.Find<BoxCollider2D>("Palm").enabled);
            Assert.Single(Engine.FindAll<EnemyController>());
            Assert.Equal(PlayerPositionEnum.CENTER, PlayerController.CurrentPositionType);
            // In the dying case the enemy kills the player, the game returns to the title, and
            // loading the save lands back in 5_5_5.
            if (dies)
            {
                Game.RunUntil(() => GameManager.CurrentGameEvent == GameEventEnum.TITLE && SceneLoadManager.IsSwitchAnimationEnded);
                Game.Click("LoadGameButton");
                Game.WaitForField<Field5_5_5Controller>();
            }

            Game.MoveTo("SwitcherR");
            Game.WaitForField<Field5_5_6Controller>();
            // Entering 5_5_6 turns the pending flag into the lasting one only on the run without a
            // death; after the death both are false.
            Assert.Equal(!dies, DataManager.IsField5_5HandUped);
            Assert.Equal(!dies, DataManager.IsField5_5HandUpedFlag);
            Game.MoveTo("FallingStart");
            Game.WaitForField<Field5_5_1Controller>();
            Game.MoveTo("SwitcherL");
            Game.WaitForField<Field5_5_4Controller>();
            // In 5_5_4 the hand block is shown and solid only when the hand was not kept.
            Assert.Equal(dies, Game.Find<BoxCollider2D>("HandBlock").enabled);
            Assert.Equal(dies, Game.Find<SpriteRenderer>("HandBlock").enabled);
            // The block stands before the hole down to field 6.
            Program.Run(new[] { "swipe", "left", "4" });
            // Without the block the left swipe walks into the hole and the player falls; with it
            // he stays idle.
            Assert.Equal(dies ? PlayereAnimationEnum.IDLE : PlayereAnimationEnum.FALLING, PlayerController.CurrentPlayerAnimType);
        }

        [Fact]
        public void Field6OpensTheFloorForHandsTappedInOrderAndDropsThemAllOnAWrongOne()
        {
            Game.LoadIn("6");
            // After 1.5 s every hand has settled at local y 2.
            Engine.Run(1.5f);
            // The controller's HandList is read by name; each entry pairs a hand number with its
            // transform.
            var hands = (Field6HandClass[])Game.Field(Engine.FindAll<Field6Controller>().Single(), "HandList");
            Assert.All(hands, h => Assert.Equal(2f, h.HandTF.localPosition.y, 3));
            Func<int, Transform> hand = no => hands.Single(h => h.No == no).HandTF;

            // A hand's trigger object is its transform's grandparent, so the player is moved there
            // by that name.
            Game.MoveTo(hand(0).parent.parent.name);
            Assert.True(Notice);
            Game.Tap();
            // 1.2 s after a tap the tapped hand has risen to y 5.
            Engine.Run(1.2f);
            Assert.Equal(5f, hand(0).localPosition.y, 3);
            // The field shows the notice only at hands not yet tapped.
            Game.MoveTo("FallingStart");
            Assert.False(Notice);
            Game.MoveTo(hand(0).parent.parent.name);
            Assert.False(Notice);
            // Hand 2 after hand 0 is out of order, so all hands drop back to y 2, hand 0 included.
            TapHand(hand(2));
            Engine.Run(1.2f);
            Assert.All(hands, h => Assert.Equal(2f, h.HandTF.localPosition.y, 3));

            // Tapping numbers 0 to 6 in order raises all seven hands.
            for (int no = 0; no < 7; no++) TapHand(hand(no));
            Engine.Run(1.2f);
            Assert.All(hands, h => Assert.Equal(5f, h.HandTF.localPosition.y, 3));
            Game.MoveTo("FallingStart");
            Assert.Equal(PlayereAnimationEnum.FALLING, PlayerController.CurrentPlayerAnimType);
            // With all hands up, the falling trigger drops the player through the opened bottom:
            // its collider is off and it lies below y -0.5.
            Assert.False(Game.Find<BoxCollider2D>("FallingBottom").enabled);
            Assert.True(Game.Find<Transform>("FallingBottom").position.y < -0.5f);
        }

        /// <summary>
        /// Walks to the hand's grandparent trigger and taps there, without waiting for the hand to
        /// move.
        /// </summary>
        private static void TapHand(Transform hand)
        {
            Game.MoveTo(hand.parent.parent.name);
            Game.Tap();
        }

        [Fact]
        public void Field7OpensTheRightDoorAndPutsTheLampOutWhenTheTilesAreInOrder()
        {
            Game.LoadIn("7");
            var doorR = Game.Find<Animator>("DoorR");
            // For each slot 0–2, returns the number of the tile whose local x is within 0.01 of 2
            // × slot; Single fails if no tile, or more than one, sits there.
            Func<int[]> slots = () => Enumerable.Range(0, 3).Select(slot => Enumerable.Range(0, 3).Single(t => Mathf.Abs(Game.Find<Transform>("Tile" + t).localPosition.x - 2f * slot) < 0.01f)).ToArray();
            // If the tiles start in order, one tap swaps two of them, so the door check below is
            // made on an unsolved puzzle.
            if (slots().SequenceEqual(new[] { 0, 1, 2 })) TapSlot(0);
            Assert.False(doorR.GetCurrentAnimatorStateInfo(0).IsName("DoorOpen"));
            // A tap while a swap still moves puts that swap's tiles on their slots first.
            Game.MoveTo("Slot1");
            Game.Tap();
            TapSlot(1);
            for (int[] order = slots(); !order.SequenceEqual(new[] { 0, 1, 2 }); order = slots())
            {
                // Tapping a cushion swaps the tiles of the two other slots.
                int wrong = Enumerable.Range(0, 3).First(i => order[i] != i);
                // The tapped cushion is the third slot, 3 minus the other two indices since 0 + 1
                // + 2 = 3, so the misplaced tile swaps into its own slot. For order [1, 2, 0]:
                // wrong is 0, tile 0 sits in slot 2, so slot 1 is tapped and the order becomes [0,
                // 2, 1]. Then wrong is 1 and sits in slot 2, so slot 0 is tapped, giving [0, 1,
                // 2].
                TapSlot(3 - wrong - Array.IndexOf(order, wrong));
            }
            Assert.True(DataManager.IsFixedPuzzle);
            Assert.True(doorR.GetCurrentAnimatorStateInfo(0).IsName("DoorOpen"));
            Assert.False(doorR.GetComponent<BoxCollider2D>().enabled);
            Assert.DoesNotContain(Engine.FindAll<Transform>(), t => t.name == "Lamp");
        }

        /// <summary>
        /// Taps the cushion of a slot, whose objects are numbered from 1, and waits 1.1 s for the
        /// swap to finish.
        /// </summary>
        private static void TapSlot(int slot)
        {
            Game.MoveTo("Slot" + (slot + 1));
            Game.Tap();
            Engine.Run(1.1f);
        }

        [Fact]
        public void Field8TheLeverLowersTheLiftWhoseFallLeadsToTheCharmWhichIsLitAndBurnsOut()
        {
            Game.LoadIn("8_4");
            // The lift's people stand before the charm until the lift is lowered.
            Assert.Equal(6.17f, Game.Find<Transform>("PeopleBlock").localPosition.y, 3);
            // Picking up the loose lever passes through PICKUPING for about half a second.
            // Afterwards only the held HandLever remains, and no notice is shown.
            Game.MoveTo("hand_lever(Clone)");
            Assert.True(Notice);
            Game.Tap();
            Assert.Equal(HandLeverStatusEnum.PICKUPING, DataManager.CurrentHandLeverStatusType);
            Engine.Run(0.6f);
            Assert.Equal(HandLeverStatusEnum.PICKUPED, DataManager.CurrentHandLeverStatusType);
            Assert.DoesNotContain(Engine.FindAll<Transform>(), t => t.name == "hand_lever(Clone)");
            Assert.NotNull(Game.Find<Transform>("HandLever"));
            Assert.False(Notice);

            Game.Reload("8_6");
            Game.MoveTo("FallingStart");
            // In 8_6 the falling trigger does nothing while the lever is not set down.
            Assert.Equal(PlayereAnimationEnum.IDLE, PlayerController.CurrentPlayerAnimType);
            Game.MoveTo("Socket");
            // Setting the lever in the socket, then tapping again, takes it through SETING,
            // SET_TOP and SWITCHING_DOWN to SET_DOWN, after which the same trigger drops the
            // player.
            Game.Tap();
            Assert.Equal(HandLeverStatusEnum.SETING, DataManager.CurrentHandLeverStatusType);
            Assert.True(Game.Find<SpriteRenderer>("HandLever").enabled);
            Engine.Run(0.6f);
            Assert.Equal(HandLeverStatusEnum.SET_TOP, DataManager.CurrentHandLeverStatusType);
            Game.Tap();
            Assert.Equal(HandLeverStatusEnum.SWITCHING_DOWN, DataManager.CurrentHandLeverStatusType);
            Engine.Run(1.1f);
            Assert.Equal(HandLeverStatusEnum.SET_DOWN, DataManager.CurrentHandLeverStatusType);
            Game.MoveTo("FallingStart");
            Assert.Equal(PlayereAnimationEnum.FALLING, PlayerController.CurrentPlayerAnimType);
            Game.WaitForField<Field8_5Controller>();
            Game.MoveTo("FallingStart");
            // The fall passes 8_5 and leads back to 8_4, where PeopleBlock has moved from 6.17
            // down to -6.25.
            Game.WaitForField<Field8_4Controller>();
            Assert.Equal(-6.25f, Game.Find<Transform>("PeopleBlock").localPosition.y, 3);

            Game.MoveTo("ofuda(Clone)");
            // The charm is peeled over 1.1 s, then a second tap picks it up, after which it hangs
            // under the player's transform.
            Game.Tap();
            Assert.Equal(OfudaStatusEnum.PEELOFFING, DataManager.CurrentOfudaStatusType);
            Engine.Run(1.1f);
            Assert.Equal(OfudaStatusEnum.PEELOFFED, DataManager.CurrentOfudaStatusType);
            Game.Tap();
            Engine.Run(0.6f);
            Assert.Equal(OfudaStatusEnum.PICKUPED, DataManager.CurrentOfudaStatusType);
            Assert.Equal(Player.transform, Engine.FindAll<OfudaController>().Single().transform.parent);

            Game.Reload("8_6");
            Game.MoveTo("Candle");
            // The candle lights the carried charm: TAKE_FIRE, then BURNING, with the burned flag
            // set and its first particle system playing.
            Game.Tap();
            Assert.Equal(OfudaStatusEnum.TAKE_FIRE, DataManager.CurrentOfudaStatusType);
            Engine.Run(0.6f);
            Assert.Equal(OfudaStatusEnum.BURNING, DataManager.CurrentOfudaStatusType);
            Assert.True(DataManager.IsOfudaBurninged);
            Assert.True(Engine.FindAll<OfudaController>().Single().GetComponentsInChildren<ParticleSystem>()[0].isPlaying);

            // The charm burns on in the next field, and out 29 s after it was lit.
            Game.MoveTo("SwitcherR");
            Game.WaitForField<Field9Controller>();
            Assert.True(Engine.FindAll<OfudaController>().Single().GetComponentsInChildren<ParticleSystem>()[0].isPlaying);
            Game.RunUntil(() => DataManager.CurrentOfudaStatusType == OfudaStatusEnum.NONE, 30f);
            // One frame after the status drops to NONE, the charm object is gone.
            Engine.Frame();
            Assert.Empty(Engine.FindAll<OfudaController>());
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void Field9sEnemyCatchesAnUnarmedPlayerAndDiesToTheBurningCharm(bool armed)
        {
            // The callback runs during loading, so the armed case enters field 9 already holding a
            // burning charm.
            Game.LoadIn("9", () => { if (armed) DataManager.CurrentOfudaStatusType = OfudaStatusEnum.BURNING; });
            var enemy = Engine.FindAll<EnemyController>().Single();
            Assert.Equal(46f, enemy.transform.position.x);
            Assert.Equal(new Vector3(22f, 15.3f, 10f), Game.Find<Transform>("FallingGirl").localPosition);
            Game.MoveTo("EnemyEmargence", 0.5f);
            Assert.True(DataManager.IsLastEnemyEmargenced);
            Assert.True(enemy.transform.position.x < 46f);

            // Armed, the run waits until the enemy is killed; unarmed, until the player's
            // animation is DEAD.
            Game.RunUntil(() => armed ? DataManager.IsEnemyKilled : PlayerController.CurrentPlayerAnimType == PlayereAnimationEnum.DEAD);
            Engine.Frame();
            if (armed)
            {
                Assert.Empty(Engine.FindAll<EnemyController>());
                // Killing the enemy brings FallingGirl down to y 0 and resets its particle shape's
                // rotation, and no death is counted.
                Assert.Equal(new Vector3(22f, 0f, 10f), Game.Find<Transform>("FallingGirl").localPosition);
                Assert.Equal(Vector3.zero, Game.Find<ParticleSystem>("FallingGirl").shape.rotation);
                Assert.Equal(0, DataManager.CurrentDeadCount);
                return;
            }
            Assert.Equal(1, DataManager.CurrentDeadCount);
            Assert.Contains(SoundManager.I.GetComponentsInChildren<AudioSource>(), s => s.isPlaying && s.clip.name == "se_dead");
            Assert.False(DataManager.IsEnemyKilled);
            Game.RunUntil(() => GameManager.CurrentGameEvent == GameEventEnum.TITLE && SceneLoadManager.IsSwitchAnimationEnded);
            // Back at the title, the death sound's source still holds its clip but has stopped
            // playing.
            Assert.Contains(SoundManager.I.GetComponentsInChildren<AudioSource>(), s => s.clip != null && s.clip.name == "se_dead" && !s.isPlaying);
        }

        [Fact]
        public void AnEnemyLeftBehindInTheFieldThePlayerFledDoesNotCatchHimInTheNext()
        {
            Game.LoadIn("9");
            var enemy = Engine.FindAll<EnemyController>().Single();
            Game.MoveTo("EnemyEmargence");
            // The player leaves through SwitcherL once the chasing enemy is closer than x 10.5.
            Game.RunUntil(() => enemy.transform.position.x < 10.5f);
            Game.MoveTo("SwitcherL");
            Game.WaitForField<Field8_6Controller>();
            // He arrives at x 10 in 8_6, and a further second passes without a death being
            // counted.
            Assert.Equal(new Vector3(10f, 3.09f, 0f), Player.transform.position);
            Engine.Run(1f);
            Assert.Equal(0, DataManager.CurrentDeadCount);
        }
    }
}
