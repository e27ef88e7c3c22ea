/*
 * Runs the scenes from typed commands. Main sets the invariant culture, registers the builders
 * from Scenes, loads the first scene and prints its status. It then reads one command per line
 * until input ends or a script asks to quit. Command turns each line into pointer events, keys,
 * axis values, a mouse position or a run of frames, and returns null for anything it cannot
 * resolve.
 */
namespace UntitledTankGame.Example
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using UnityEngine;
    using UnityEngine.UI;
    using UnityEngine.Video;

    /// <summary>
    /// Loads "Main Menu" (or the scene named by the first argument) and runs it from typed commands,
    /// one a line, until end of input or Application.Quit. See README.md.
    /// </summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            // Parsing and printing use the invariant culture, so "wait 0.5" parses as half a
            // second and status floats print with a period on any machine.
            CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
            Scenes.Register();
            // The first argument must name a registered scene; LoadScene indexes its builder
            // dictionary, so an unknown name throws there.
            EngineHost.LoadScene(args.Length > 0 ? args[0] : "Main Menu");
            Console.WriteLine(Status());
            string line;
            // The quit flag is tested before each read, so a quit raised during a command's frames
            // ends the loop without waiting for more input.
            while (!Application.quitRequested && (line = Console.ReadLine()) != null)
            {
                var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                // A blank line prints nothing, and a null from Command becomes the unknown
                // message; Write adds no newline because each result carries its own.
                var output = words.Length == 0 ? string.Empty : Command(words[0], words.Skip(1).ToArray());
                Console.Write(output ?? $"unknown command or name: {line}\n");
            }

            if (Application.quitRequested)
            {
                Console.WriteLine("quit");
            }
        }

        /// <summary>What the command prints, or null when the command or its name is unknown.</summary>
        private static string Command(string verb, string[] args)
        {
            // The words after the verb are joined back with single spaces, so names such as "Main
            // Camera" reach Find intact.
            var name = string.Join(" ", args);
            switch (verb)
            {
                case "click":
                case "enter":
                case "exit":
                case "down":
                    // Find sees only active, undestroyed scene objects, so an inactive or missing
                    // name gives null and the unknown message.
                    var target = EngineHost.Find(name);
                    if (target == null)
                    {
                        return null;
                    }

                    EngineHost.Pointer(target, verb);
                    return string.Empty;
                case "hold":
                case "release":
                    if (!Enum.TryParse(name, out KeyCode key))
                    {
                        return null;
                    }

                    Input.SetKey(key, verb == "hold");
                    return string.Empty;
                // The last word is the value and the words before it form the axis name: "axis
                // Mouse X 0.5" sets "Mouse X" to 0.5. A failed guard falls through to default and
                // returns null.
                case "axis" when args.Length >= 2 && float.TryParse(args[args.Length - 1], out var value):
                    Input.SetAxis(string.Join(" ", args.Take(args.Length - 1)), value);
                    return string.Empty;
                case "mouse" when args.Length == 2 && float.TryParse(args[0], out var x) && float.TryParse(args[1], out var y):
                    Input.mousePosition = new Vector3(x, y, 0);
                    return string.Empty;
                // The frames run before the status is built, so the printout shows the scene after
                // them; "wait 1" steps 50 frames of 0.02 s.
                case "wait" when float.TryParse(name, out var seconds):
                    EngineHost.Run(seconds);
                    return Status() + "\n";
                default:
                    return null;
            }
        }

        /// <summary>A few plain lines that show the state of the loaded scene.</summary>
        private static string Status()
        {
            var lines = new List<string> { $"scene {EngineHost.SceneName}, time {Time.time:F2} s" };
            switch (EngineHost.SceneName)
            {
                case "Main Menu":
                    foreach (var button in All<TextButton>())
                    {
                        var text = button.GetComponent<Text>();
                        lines.Add($"{button.gameObject.name}: colour {text.color}, font size {text.fontSize}");
                    }

                    // Scene does not filter on activity, so First finds ComplaintsObject even
                    // while it is inactive, as MainMenu builds it.
                    lines.Add($"ComplaintsObject active: {EngineHost.Scene.First(go => go.name == "ComplaintsObject").activeSelf}");
                    lines.Add("drop ship heights: " + string.Join(", ", All<DropShipTitleController>().Select(d => d.transform.position.y.ToString("F3"))));
                    break;
                case "Intro Movie Scene":
                    var player = All<VideoPlayer>().FirstOrDefault();
                    lines.Add($"video playing: {player != null && player.isPlaying}");
                    break;
                case "Game Scene":
                    GameStatus(lines);
                    break;
            }

            return string.Join("\n", lines);
        }

        private static void GameStatus(List<string> lines)
        {
            var tank = All<TankController>().First();
            var end = tank.GameOverUI.enabled ? tank.EndCondition.text : "none";
            // GetComponentsInChildren includes the anchor's own Transform, so a count above 1
            // means something is parented under the anchor.
            var operatorOut = tank.TankOperatorAnchor.transform.GetComponentsInChildren<Transform>().Length > 1;
            lines.Add($"tank at {tank.transform.position}, facing {tank.transform.forward}, driver {tank.driverTankState}, operator out: {operatorOut}, " +
                      $"repair particles: {tank.RepairParticles.isPlaying}, health {tank.CurrentHealth}/{tank.MaxHealth}, end: {end}");
            var turret = All<TurretController>().First();
            // Shots are the entries in the played list of the tank's AudioSource, which
            // Scenes.Tank hands to the turret.
            lines.Add($"turret facing {turret.transform.forward}, shots fired {turret.TankSounds.played.Count}");
            lines.Add($"camera height {Camera.main.transform.position.y:F0}, cursor {(Cursor.current == null ? "pointer" : "reticle")}");

            var hud = All<HUDScript>().First();
            var health = hud.HealthBarForeground.GetComponent<RawImage>().material.GetFloat("_HealthPercent");
            lines.Add($"mission timer {(hud.GameTimerStarted ? hud.MissonTimerText.text : "not started")}, health bar {health:F2}");
            lines.Add("inbox: " + string.Join(" | ", hud.Buttons.Select(b => b.interactable ? b.GetComponent<ButtonDetails>().Subject : "-")));
            // The message panel counts as open when its x scale is above zero; Scenes.Hud builds
            // it at scale zero.
            var open = hud.EmailPanel.transform.localScale.x > 0;
            lines.Add(open ? $"open message: {hud.EmailSubject.text} ({hud.EmailAvatar.texture.name}): {hud.EmailBody.text}" : "open message: none");

            var enemies = All<EnemyManager>().First().AllEnemies.Where(e => e.Value.Count > 0).Select(e => $"{e.Key} {e.Value.Count}");
            var bars = All<EnemyHealthBar>().Select(b => b.HealthForeground.material.GetFloat("_HealthPercent").ToString("F2"));
            lines.Add($"enemies: {string.Join(", ", enemies.DefaultIfEmpty("none"))}; health bars: {string.Join(", ", bars.DefaultIfEmpty("none"))}");
            lines.Add($"enemy shots in flight: {All<EnemyProjectileBase>().Count()}");
        }

        private static IEnumerable<T> All<T>() where T : Component
        {
            // Takes the first T on each scene object, inactive ones included, and drops objects
            // without one.
            return EngineHost.Scene.Select(go => go.GetComponent<T>()).Where(c => c != null);
        }
    }
}
