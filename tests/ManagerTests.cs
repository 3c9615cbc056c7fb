/*
 * Exercises three managers: the sound manager's BGM fade-in and fade-out and its pooled sound
 * effects, the camera manager's square viewport for landscape and portrait screens, and the
 * title's two background layers scrolling back and forth. The first two tests build a one-object
 * scene through Game.Scene and wire private fields by name with Set. They run one frame before
 * calling the component. The third boots the whole game and samples positions frame by frame.
 */
using System.Linq;
using Brimelin.Enum;
using Brimelin.Manager;
using UnityEngine;
using Xunit;
using static Example.Editor;

namespace Tests
{
    public class ManagerTests : GameTest
    {
        [Fact]
        public void SoundManagerFadesALoopingBgmInPoolsSesAndFadesThemOut()
        {
            SoundManager sound = null;
            AudioSource bgm = null;
            Game.Scene(() =>
            {
                var go = Go("Sound");
                bgm = go.AddComponent<AudioSource>();
                // The manager's BGM source is handed in by field name, so the asserts below read
                // the same AudioSource the manager drives.
                sound = Set(go.AddComponent<SoundManager>(), "BGMAudioSource", bgm);
            });
            Engine.Frame();

            sound.OnPlay(SoundEnum.BGM_TITLE, 1f);
            Assert.True(bgm.isPlaying && bgm.loop);
            Assert.Equal("bgm_title", bgm.clip.name);
            // With a 1 s fade-in, half a second lands near half volume; after 1.1 s in total the
            // fade is over and the volume sits at exactly 1.
            Engine.Run(0.5f);
            Assert.InRange(bgm.volume, 0.45f, 0.55f);
            Engine.Run(0.6f);
            Assert.Equal(1f, bgm.volume);
            // At full volume a looping clip is not started again, not even another one.
            sound.OnPlay(SoundEnum.BGM_MAIN);
            Assert.Equal("bgm_title", bgm.clip.name);

            sound.OnPlay(SoundEnum.DEAD);
            sound.OnPlay(SoundEnum.HAND_UP);
            // GetComponentsInChildren includes the manager's own object, so three sources are the
            // BGM plus one source per sound effect.
            Assert.Equal(3, sound.GetComponentsInChildren<AudioSource>().Length);
            Engine.Run(1.1f);
            // After 1.1 s both effects have ended, so RIFT reuses a finished source instead of
            // adding a fourth.
            sound.OnPlay(SoundEnum.RIFT);
            var sources = sound.GetComponentsInChildren<AudioSource>();
            Assert.Equal(3, sources.Length);
            var rift = sources.Single(s => s.isPlaying && !s.loop);
            Assert.Equal("se_rift", rift.clip.name);

            sound.OnStopSE(SoundEnum.RIFT);
            // A 1 s fade-out leaves the BGM playing at 0.5 s, and stopped with zero volume after
            // 1.1 s.
            sound.OnStopBGM(1f);
            Engine.Run(0.5f);
            Assert.False(rift.isPlaying);
            Assert.True(bgm.isPlaying);
            Engine.Run(0.6f);
            Assert.False(bgm.isPlaying);
            Assert.Equal(0f, bgm.volume);

            // A BGM played while another fades out is not stopped by that fade.
            sound.OnPlay(SoundEnum.BGM_TITLE);
            sound.OnStopBGM(1f);
            Engine.Run(0.5f);
            // Started halfway through the fade-out; 2.5 s later the BGM still plays, at the volume
            // of 0.6 asserted below.
            sound.OnPlay(SoundEnum.BGM_MAIN);
            Engine.Run(2.5f);
            Assert.True(bgm.isPlaying);
            Assert.Equal(0.6f, bgm.volume);
        }

        [Theory]
        [InlineData(1920, 1080, 0.21875f, 0f)]
        [InlineData(1080, 1920, 0f, 0.21875f)]
        public void CameraManagerFitsTheViewToASquareAndTakesTheDefaultPosition(int width, int height, float x, float y)
        {
            Screen.width = width;
            Screen.height = height;
            Camera camera = null;
            Game.Scene(() =>
            {
                var go = Go("Camera");
                camera = go.AddComponent<Camera>();
                Set(go.AddComponent<CameraManager>(), "mainCamera", camera);
            });
            Engine.Frame();

            // Fitting a 1920 × 1080 view to a square gives a viewport width of 1080 / 1920 =
            // 0.5625, centred with a margin of (1 - 0.5625) / 2 = 0.21875; the portrait case swaps
            // the axes.
            Assert.Equal(x, camera.rect.x, 3);
            Assert.Equal(y, camera.rect.y, 3);
            Assert.Equal(0.5625f, x > 0 ? camera.rect.width : camera.rect.height, 3);
            Assert.Equal(6.21f, camera.orthographicSize);
            Assert.Equal(new Vector3(0f, 6.21f, -10f), CameraManager.I.transform.position);
        }

        [Fact]
        public void TheTitlesGodBkLayersScrollOppositeWaysBetweenTheirTwoEdges()
        {
            Game.Boot();
            var left = Game.Find<Transform>("GodBkLeft");
            var right = Game.Find<Transform>("GodBkRight");
            float leftX = left.localPosition.x, rightX = right.localPosition.x;
            Engine.Frame();
            // The layers move 0.04 units a second in opposite directions, so one frame at 60
            // frames a second shifts each by 0.04 / 60.
            Assert.Equal(leftX - 0.04f / 60f, left.localPosition.x, 4);
            Assert.Equal(rightX + 0.04f / 60f, right.localPosition.x, 4);

            float leftMin = 1f, leftMax = -1f, rightMin = 1f, rightMax = -1f;
            // 330 frames are 5.5 s, more than one pass, so each layer's min and max reach both
            // edges.
            for (int i = 0; i < 330; i++)
            {
                Engine.Frame();
                leftMin = Mathf.Min(leftMin, left.localPosition.x);
                leftMax = System.Math.Max(leftMax, left.localPosition.x);
                rightMin = Mathf.Min(rightMin, right.localPosition.x);
                rightMax = System.Math.Max(rightMax, right.localPosition.x);
            }
            // One pass of 0.2112 at 0.04 a second takes 5.3 s; then each layer is back at its start edge.
            Assert.InRange(leftMin, -0.1056f, -0.1f);
            Assert.InRange(leftMax, 0.1f, 0.1056f);
            Assert.InRange(rightMin, -0.1056f, -0.1f);
            Assert.InRange(rightMax, 0.1f, 0.1056f);
        }
    }
}
