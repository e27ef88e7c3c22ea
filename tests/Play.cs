namespace UntitledTankGame.Tests
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using UnityEngine;
    using UntitledTankGame.Example;

    /// <summary>Loads the scenes that example/ builds and drives them as the example does.</summary>
    internal static class Play
    {
        static Play() => Scenes.Register();

        /// <summary>Lets go of every key and axis and runs a frame, so that no key goes up in the new scene, then loads it.</summary>
        public static void Load(string scene)
        {
            foreach (var key in Enum.GetValues<KeyCode>())
            {
                Input.SetKey(key, false);
            }

            Input.SetAxis("Vertical", 0);
            EngineHost.Step();
            EngineHost.LoadScene(scene);
        }

        public static IEnumerable<T> All<T>() where T : Component => EngineHost.Scene.Select(go => go.GetComponent<T>()).Where(c => c != null);

        public static T One<T>() where T : Component => All<T>().First();

        public static bool HasChild(Component parent, string name) => parent.GetComponentsInChildren<Transform>().Any(t => t.gameObject.name == name);

        public static void Pointer(string name, string kind) => EngineHost.Pointer(EngineHost.Find(name), kind);

        /// <summary>Loads the game scene and runs two frames: every script has started and the first mail is in.</summary>
        public static TankController Game()
        {
            Load("Game Scene");
            EngineHost.Run(2 * EngineHost.FrameTime);
            return One<TankController>();
        }

        /// <summary>Spawns an enemy as the game does, offset from the tank, and starts it.</summary>
        public static EnemyControllerBase Spawn(EnemyType type, Vector3 offsetFromTank)
        {
            EnemyManager.Instance.RequestSpawn(type, One<TankController>().transform.position + offsetFromTank);
            var enemy = EnemyManager.Instance.AllEnemies[type].Last();
            EngineHost.Step();
            return enemy;
        }
    }
}
