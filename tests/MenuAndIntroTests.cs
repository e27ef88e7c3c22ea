/*
 * Tests for the main menu and the intro movie scene, driven by pointer events and keys through
 * Play and EngineHost. They read back the scene name, component values or
 * Application.quitRequested. The menu checks cover the Start, Quit and Complaints buttons, the
 * text hover effect, the start button's colour cycle and the bobbing drop ships. The intro checks
 * cover starting the movie, skipping it with Escape, and leaving once its duration ends.
 */
namespace UntitledTankGame.Tests
{
    using System;
    using System.Linq;
    using UnityEngine;
    using UnityEngine.UI;
    using UnityEngine.Video;
    using Xunit;

    public class MenuAndIntroTests
    {
        [Fact]
        public void StartLoadsTheIntroMovie()
        {
            Play.Load("Main Menu");
            Play.Pointer("Start", "click");
            // The scene change only shows after a further frame.
            EngineHost.Step();
            Assert.Equal("Intro Movie Scene", EngineHost.SceneName);
        }

        [Fact]
        public void QuitQuitsTheApplication()
        {
            Play.Load("Main Menu");
            Play.Pointer("Quit", "click");
            Assert.True(Application.quitRequested);
        }

        [Fact]
        public void ComplaintsShowsTheComplaintsObject()
        {
            Play.Load("Main Menu");
            Play.Pointer("Complaints", "click");
            // Single also requires exactly one object named ComplaintsObject in the scene.
            Assert.True(EngineHost.Scene.Single(go => go.name == "ComplaintsObject").activeSelf);
        }

        [Fact]
        public void TextButtonsGrowAndTurnBlueUnderThePointer()
        {
            Play.Load("Main Menu");
            var text = EngineHost.Find("Quit").GetComponent<Text>();
            // A short settle run first; 32 is the resting font size.
            EngineHost.Run(0.1f);
            Assert.Equal(32, text.fontSize);
            Play.Pointer("Quit", "enter");
            EngineHost.Run(0.1f);
            // At 0.1 seconds into the hover the size lies between 33 and 39, so it grows over
            // time; by 0.3 seconds it has stopped at 40.
            Assert.InRange(text.fontSize, 33, 39);
            EngineHost.Run(0.2f);
            Assert.Equal(40, text.fontSize);
            // Hover sets red to 0.38, a press sets blue to 0.91, a click turns the text white, and
            // leaving restores size 32 within one frame.
            Assert.Equal(0.38f, text.color.r);
            Play.Pointer("Quit", "down");
            EngineHost.Step();
            Assert.Equal(0.91f, text.color.b);
            Play.Pointer("Quit", "click");
            EngineHost.Step();
            Assert.Equal(Color.white, text.color);
            Play.Pointer("Quit", "exit");
            EngineHost.Step();
            Assert.Equal(32, text.fontSize);
        }

        [Fact]
        public void ColourCyclesThroughThePaletteAndWrapsToTheFirst()
        {
            Play.Load("Main Menu");
            var button = Play.One<StartGameController>();
            var palette = button.ColorPalette;
            // Steps until Time.time / ColorShiftRate lies in the first tenth of the last palette
            // slot, so the blend that follows runs from the last colour back to the first.
            do
            {
                EngineHost.Step();
            }
            while ((int)(Time.time / button.ColorShiftRate) % palette.Length != palette.Length - 1 || Time.time / button.ColorShiftRate % 1 > 0.1f);

            // The whole part of Time.time / ColorShiftRate picks the slot and the fraction is the
            // Lerp weight, so a value of 4.3 still in the wrap slot blends 0.3 of the way from the
            // last colour to the first.
            EngineHost.Run(2.5f);
            var value = Time.time / button.ColorShiftRate;
            var expected = Color.Lerp(palette[palette.Length - 1], palette[0], value - (float)Math.Floor(value));
            var actual = button.GetComponent<Text>().color;
            // Only green and blue are compared, to three decimals.
            Assert.Equal(expected.g, actual.g, 3);
            Assert.Equal(expected.b, actual.b, 3);
        }

        [Fact]
        public void DropShipsBobOnASineShiftedByTOffset()
        {
            Play.Load("Main Menu");
            var ships = Play.All<DropShipTitleController>().ToList();
            // Starting heights, to which each frame adds sin(time + TOffset) * FrameTime * Drift,
            // building the bob as a running sum.
            var expected = ships.Select(s => s.transform.position.y).ToArray();
            for (int frame = 0; frame < 100; frame++)
            {
                // Time.time plus one frame is the time at which the coming Step runs.
                var time = Time.time + EngineHost.FrameTime;
                EngineHost.Step();
                for (int i = 0; i < ships.Count; i++)
                {
                    expected[i] += (float)Math.Sin(time + ships[i].TOffset) * EngineHost.FrameTime * ships[i].Drift;
                }
            }

            Assert.Equal(expected[0], ships[0].transform.position.y, 3);
            Assert.Equal(expected[1], ships[1].transform.position.y, 3);
            // Different TOffset values must leave the first two ships at different heights, to two
            // decimals.
            Assert.NotEqual(ships[0].transform.position.y, ships[1].transform.position.y, 2);
        }

        [Fact]
        public void FirstJumpPlaysTheMovieOnTheObjectsRenderer()
        {
            Play.Load("Intro Movie Scene");
            EngineHost.Step();
            var player = Play.One<VideoPlayer>();
            // The player draws onto the Renderer and plays through the AudioSource of its own
            // object.
            Assert.Same(player.GetComponent<Renderer>(), player.targetMaterialRenderer);
            Assert.Same(player.GetComponent<AudioSource>(), player.GetTargetAudioSource(0));
            // After one frame the movie is ready but not playing; the first Space press starts it.
            Assert.False(player.isPlaying);
            Input.SetKey(KeyCode.Space, true);
            EngineHost.Step();
            Assert.True(player.isPlaying);
        }

        [Fact]
        public void ReleasingEscapeSkipsTheMovie()
        {
            Play.Load("Intro Movie Scene");
            // Holding Escape keeps the scene; the switch to the game scene happens on the frame
            // the key is released.
            Input.SetKey(KeyCode.Escape, true);
            EngineHost.Step();
            Assert.Equal("Intro Movie Scene", EngineHost.SceneName);
            Input.SetKey(KeyCode.Escape, false);
            EngineHost.Step();
            Assert.Equal("Game Scene", EngineHost.SceneName);
        }

        [Fact]
        public void TheMovieEndsAfterItsDuration()
        {
            Play.Load("Intro Movie Scene");
            // Just before Duration the intro is still up; 0.2 seconds later the game scene has
            // loaded.
            EngineHost.Run(Play.One<IntroMovie>().Duration - 0.1f);
            Assert.Equal("Intro Movie Scene", EngineHost.SceneName);
            EngineHost.Run(0.2f);
            Assert.Equal("Game Scene", EngineHost.SceneName);
        }
    }
}
