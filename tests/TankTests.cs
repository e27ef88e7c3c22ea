/*
 * Tests for the player tank, turret and camera in the game scene. Each test begins with Play.Game
 * and is driven by simulated axes, keys and mouse positions. They cover driving round the 60-unit
 * ring about Scenes.WorldCenter, the driver's repair states with their win and loss outcomes, and
 * the turret's aim and fire rate. They also cover the scroll-controlled camera height and follow,
 * and the cursor swap over the inbox.
 */
namespace UntitledTankGame.Tests
{
    using System.Linq;
    using UnityEngine;
    using UntitledTankGame.Example;
    using Xunit;

    public class TankTests
    {
        [Fact]
        public void VerticalDrivesTheTankRoundTheCircle()
        {
            var tank = Play.Game();
            var start = tank.transform.position;
            Input.SetAxis("Vertical", 1);
            EngineHost.Run(1);
            var radial = (tank.transform.position - Scenes.WorldCenter).normalized;
            // One second at full Vertical covers Speed units, checked only to whole units because
            // the path is an arc. The tank stays 60 units from the centre and faces along the
            // tangent, so the dot product of radial and forward is near 0.
            Assert.Equal(tank.Speed, Vector3.Distance(start, tank.transform.position), 0);
            Assert.Equal(60, Vector3.Distance(tank.transform.position, Scenes.WorldCenter), 0);
            Assert.Equal(0, Vector3.Dot(radial, tank.transform.forward), 2);
        }

        [Fact]
        public void HoldingSpaceRepairsTheTankToAWin()
        {
            var tank = Play.Game();
            // Two points below MaxHealth, so the repair can finish within the second run.
            tank.CurrentHealth = tank.MaxHealth - 2;
            Input.SetKey(KeyCode.Space, true);
            // After 2.1 seconds of held Space the driver has passed PreparingToRepair into
            // Repairing, with the operator model out and the particles playing.
            EngineHost.Run(2.1f);
            Assert.Equal(TankController.DriverTankState.Repairing, tank.driverTankState);
            Assert.True(Play.HasChild(tank.TankOperatorAnchor, "TankOperator"));
            Assert.True(tank.RepairParticles.isPlaying);
            EngineHost.Run(2.1f);
            // A full repair ends the game with a win and shows the game-over UI; damage taken
            // afterwards leaves the result unchanged.
            Assert.Equal(tank.MaxHealth, tank.CurrentHealth);
            Assert.Equal("You WIN!", tank.EndCondition.text);
            Assert.True(tank.GameOverUI.enabled);
            tank.DoDamage(tank.MaxHealth);
            Assert.Equal("You WIN!", tank.EndCondition.text);
        }

        [Fact]
        public void DriverGoesBackThroughThePreparingStates()
        {
            var tank = Play.Game();
            Input.SetKey(KeyCode.Space, true);
            // After one second the driver is still preparing; releasing Space then returns
            // straight to OperatingTank, and the operator model is gone.
            EngineHost.Run(1);
            Assert.Equal(TankController.DriverTankState.PreparingToRepair, tank.driverTankState);
            Input.SetKey(KeyCode.Space, false);
            EngineHost.Step();
            Assert.Equal(TankController.DriverTankState.OperatingTank, tank.driverTankState);
            Assert.False(Play.HasChild(tank.TankOperatorAnchor, "TankOperator"));

            Input.SetKey(KeyCode.Space, true);
            // Releasing Space after Repairing is reached goes to PreparingToOperate instead, with
            // the operator still shown and the particles stopped. The tank only returns to
            // OperatingTank after another 2.1 seconds.
            EngineHost.Run(2.1f);
            Input.SetKey(KeyCode.Space, false);
            EngineHost.Step();
            Assert.Equal(TankController.DriverTankState.PreparingToOperate, tank.driverTankState);
            Assert.True(Play.HasChild(tank.TankOperatorAnchor, "TankOperator"));
            Assert.False(tank.RepairParticles.isPlaying);
            EngineHost.Run(2.1f);
            Assert.Equal(TankController.DriverTankState.OperatingTank, tank.driverTankState);
            Assert.False(Play.HasChild(tank.TankOperatorAnchor, "TankOperator"));
        }

        [Fact]
        public void DamageToZeroLosesAndReturnsToTheMenu()
        {
            var tank = Play.Game();
            // Damage beyond the remaining health stops health at zero and sets the loss text.
            tank.DoDamage(1000);
            Assert.Equal(0, tank.CurrentHealth);
            Assert.Equal("You LOSE!", tank.EndCondition.text);
            // The main menu loads about ten seconds after the loss, between 9.9 and 10.1 seconds.
            EngineHost.Run(9.9f);
            Assert.Equal("Game Scene", EngineHost.SceneName);
            EngineHost.Run(0.2f);
            Assert.Equal("Main Menu", EngineHost.SceneName);
        }

        [Fact]
        public void TurretTurnsToTheMouseAndFiresWhileTheButtonIsHeld()
        {
            var tank = Play.Game();
            var turret = Play.One<TurretController>();
            var target = tank.transform.position + new Vector3(-20, 0, 15);
            // Aims the mouse at a ground point offset from the tank; after 2.5 seconds the
            // turret's flattened facing lines up with it.
            Input.mousePosition = Camera.main.WorldToScreenPoint(target);
            EngineHost.Run(2.5f);
            var expected = target - turret.transform.position;
            expected.y = 0;
            Assert.Equal(1, Vector3.Dot(expected.normalized, turret.transform.forward), 2);

            Input.SetKey(KeyCode.Mouse0, true);
            EngineHost.Run(1);
            Input.SetKey(KeyCode.Mouse0, false);
            EngineHost.Run(0.5f);
            // One second of held fire gives 9 to 11 shots. Each shot plays GunShoot and leaves one
            // Shell under MuzzleBreak, so the two counts match.
            Assert.InRange(turret.TankSounds.played.Count, 9, 11);
            Assert.All(turret.TankSounds.played, clip => Assert.Same(turret.GunShoot, clip));
            Assert.Equal(turret.TankSounds.played.Count, turret.MuzzleBreak.GetComponentsInChildren<Transform>().Count(t => t.gameObject.name == "Shell"));

            // Let go with the mouse off the window, where its ray hits nothing, then come back.
            Input.SetKey(KeyCode.Mouse0, true);
            EngineHost.Run(0.5f);
            Input.mousePosition = new Vector3(-5000, 360, 0);
            Input.SetKey(KeyCode.Mouse0, false);
            EngineHost.Run(0.1f);
            // Shots fired so far; after the mouse returns with the button up, the count must not
            // grow.
            var fired = turret.TankSounds.played.Count;
            Input.mousePosition = Camera.main.WorldToScreenPoint(target);
            EngineHost.Run(0.5f);
            Assert.Equal(fired, turret.TankSounds.played.Count);
        }

        [Fact]
        public void ScrollLowersTheCameraWhichFollowsLessOfTheTank()
        {
            Play.Game();
            var camera = Camera.main.transform;
            // One step of full scroll sets the height to 92. The x value is 256 plus 60 times a
            // factor lerped from 0.6 to 0.8 at (92 − 40) / 120 through the 40 to 160 range. The
            // weight 52/120 gives a factor of about 0.687, so x is about 297.2.
            Input.SetAxis("Mouse ScrollWheel", 1);
            EngineHost.Step();
            Assert.Equal(92, camera.position.y);
            Assert.Equal(256 + 60 * Mathf.Lerp(0.6f, 0.8f, 52 / 120f), camera.position.x, 3);
        }

        [Fact]
        public void CameraHeightStaysWithin40And160()
        {
            Play.Game();
            var camera = Camera.main.transform;
            // Twenty steps each way pin the height at a bound. At 40 the factor is 0.6, so x = 256
            // + 36 = 292; at 160 it is 0.8, so x = 304.
            foreach (var (scroll, height, x) in new[] { (1f, 40f, 292f), (-1f, 160f, 304f) })
            {
                for (int i = 0; i < 20; i++)
                {
                    Input.SetAxis("Mouse ScrollWheel", scroll);
                    EngineHost.Step();
                }

                Assert.Equal(height, camera.position.y);
                Assert.Equal(x, camera.position.x, 3);
            }
        }

        [Fact]
        public void CursorIsTheReticleExceptOverTheInbox()
        {
            Play.Game();
            var reticle = Play.One<LevelScript>().CursorReticle;
            // LevelScript's reticle is the cursor by default; entering the Inbox sets the cursor
            // to null, and leaving restores the reticle.
            Assert.Same(reticle, Cursor.current);
            Play.Pointer("Inbox", "enter");
            Assert.Null(Cursor.current);
            Play.Pointer("Inbox", "exit");
            Assert.Same(reticle, Cursor.current);
        }
    }
}
