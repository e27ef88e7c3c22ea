/*
 * Builds the objects of the three scenes in code and sets the fields their components read.
 * Register maps each scene name to its builder and must run before EngineHost.LoadScene, which
 * calls the builder after clearing the old objects. Game calls Tank, Hud, Mail and Enemies in
 * turn, passing on the tank and HUD it creates so later pieces can point at them. Objects from
 * EngineHost.Prefab stay outside the scene as templates, while Make and Box place scene objects
 * and give them colliders.
 */
namespace UntitledTankGame.Example
{
    using System;
    using UnityEngine;
    using UnityEngine.EventSystems;
    using UnityEngine.UI;
    using UnityEngine.Video;

    /// <summary>
    /// The host's part: builds in code the three scenes that the engine would load from its scene
    /// files, with the Inspector values that the scripts read. Art is a blank placeholder.
    /// </summary>
    public static class Scenes
    {
        /// <summary>
        /// The middle of the play area: the obstacle sits on it, the waypoint ring and spawn zones
        /// circle it, and the tank starts 60 units east at (316, 0, 256).
        /// </summary>
        public static readonly Vector3 WorldCenter = new Vector3(256, 0, 256);

        public static void Register()
        {
            EngineHost.RegisterScene("Main Menu", MainMenu);
            EngineHost.RegisterScene("Intro Movie Scene", IntroMovie);
            EngineHost.RegisterScene("Game Scene", Game);
        }

        public static void MainMenu()
        {
            MenuText<StartGameController>("Start");
            MenuText<QuitButtonController>("Quit");
            // ComplaintsObject is built inactive and handed to the complaints button; Program
            // reports its activeSelf by name.
            var complaints = new GameObject("ComplaintsObject");
            complaints.SetActive(false);
            MenuText<ComplaintsButtonController>("Complaints").ComplaintsObject = complaints;
            Make("DropShip1", null, new Vector3(-20, 10, 0)).AddComponent<DropShipTitleController>().TOffset = 0f;
            Make("DropShip2", null, new Vector3(20, 10, 0)).AddComponent<DropShipTitleController>().TOffset = 2f;
        }

        public static void IntroMovie()
        {
            var screen = new GameObject("Movie");
            screen.AddComponent<Renderer>();
            screen.AddComponent<PlayMovieVP>().videoClip = new VideoClip { name = "Intro" };
            screen.AddComponent<IntroMovie>();
        }

        public static void Game()
        {
            var terrain = new GameObject("Terrain");
            terrain.AddComponent<Terrain>();
            // The terrain collider is 1024 by 2 by 1024 centred at y -1, so its top face lies at y
            // 0 and it spans -256 to 768 on x and z.
            Box(terrain, new Vector3(256, -1, 256), new Vector3(1024, 2, 1024));
            var obstacle = Make("Obstacle", null, WorldCenter);
            obstacle.AddComponent<BlocksShots>();
            // The obstacle's collider is local to it: 20 by 12 by 20 raised 5, so it spans y -1 to
            // 11 and 10 units to each side of WorldCenter.
            Box(obstacle, new Vector3(0, 5, 0), new Vector3(20, 12, 20));

            var tank = Tank();
            var reticle = new Texture2D(32, 32) { name = "Reticle" };
            new GameObject("Level").AddComponent<LevelScript>().CursorReticle = reticle;
            var camera = Make("Main Camera", null, new Vector3(298, 100, 256));
            // The camera at height 100 looks straight down, with world +z as the top of the view.
            camera.transform.rotation = Quaternion.LookRotation(new Vector3(0, -1, 0), new Vector3(0, 0, 1));
            camera.AddComponent<Camera>();
            camera.AddComponent<CameraController>().Tank = tank;

            var hud = Hud(tank, reticle);
            Mail(hud);
            Enemies(tank, terrain);
            // Four spawn zones at 90° steps, 180 units from WorldCenter: i = 1 gives about (256,
            // 0, 436).
            for (int i = 0; i < 4; i++)
            {
                var angle = i * Math.PI / 2;
                var zone = Make("SpawnZone" + i, null, WorldCenter + new Vector3((float)Math.Cos(angle), 0, (float)Math.Sin(angle)) * 180f);
                zone.AddComponent<SpawnZone>().Radius = 15;
            }

            var ring = new GameObject("Waypoints").AddComponent<AvoidanceWaypointManager>();
            // Eight waypoints at 45° steps on a radius of 16, which clears the obstacle's corners
            // at about 14.1 (10 times the square root of 2) from its centre; i = 0 sits at (272,
            // 0, 256).
            for (int i = 0; i < 8; i++)
            {
                var angle = i * Math.PI / 4;
                var position = WorldCenter + new Vector3((float)Math.Cos(angle), 0, (float)Math.Sin(angle)) * 16f;
                ring.Waypoints.Add(Make("Waypoint" + i, ring.gameObject, position).AddComponent<AvoidanceWaypoint>());
            }

            // The enemy health bar stays a prefab: a RawImage with its own HealthBar material and
            // an EnemyHealthBar pointing at it, handed to the EnemyHealthTracker as a template.
            var bar = EngineHost.Prefab("EnemyHealthBar");
            var foreground = bar.AddComponent<RawImage>();
            foreground.material = new Material { name = "HealthBar" };
            bar.AddComponent<EnemyHealthBar>().HealthForeground = foreground;
            new GameObject("HealthBars").AddComponent<EnemyHealthTracker>().HealthBarPrefab = bar;
        }

        /// <summary>
        /// Builds the tank at (316, 0, 256) with its end-of-game canvas, repair particles, operator
        /// anchor and turret, and returns its controller.
        /// </summary>
        private static TankController Tank()
        {
            var tankObject = Make("Tank", null, WorldCenter + new Vector3(60, 0, 0));
            // A 6 by 3 by 8 collider raised 1.5, so its bottom sits at the tank's origin.
            Box(tankObject, new Vector3(0, 1.5f, 0), new Vector3(6, 3, 8));
            // The tank's one AudioSource becomes the turret's TankSounds, from which Program
            // counts shots fired.
            var sounds = tankObject.AddComponent<AudioSource>();
            var tank = tankObject.AddComponent<TankController>();
            // GameOverUI is a root object, not a child of the tank; it holds the EndCondition text
            // that Program reads only while this canvas is enabled.
            var gameOver = new GameObject("GameOverUI");
            tank.GameOverUI = gameOver.AddComponent<Canvas>();
            tank.EndCondition = Make("EndCondition", gameOver, default(Vector3)).AddComponent<Text>();
            tank.RepairParticles = Make("RepairParticles", tankObject, default(Vector3)).AddComponent<ParticleSystem>();
            tank.TankOperator = EngineHost.Prefab("TankOperator");
            // Make takes world positions, so the operator anchor sits 3 units above the tank's
            // origin.
            tank.TankOperatorAnchor = Make("OperatorAnchor", tankObject, tankObject.transform.position + new Vector3(0, 3, 0)).transform;

            // The turret sits 2 units above the tank, and its MuzzleBreak 4 units beyond the
            // turret along world +z.
            var turret = Make("Turret", tankObject, tankObject.transform.position + new Vector3(0, 2, 0)).AddComponent<TurretController>();
            turret.GunShoot = new AudioClip { name = "GunShoot" };
            turret.TankSounds = sounds;
            turret.MuzzleFlash = EngineHost.Prefab("MuzzleFlash");
            turret.MuzzleFlash.AddComponent<ParticleSystem>();
            turret.MuzzleBreak = Make("MuzzleBreak", turret.gameObject, turret.transform.position + new Vector3(0, 0, 4)).transform;
            turret.Projectile = EngineHost.Prefab("Shell");
            return tank;
        }

        /// <summary>
        /// Builds the HUD, wires its avatars, message panel, inbox buttons, health bar and mission
        /// timer, and returns it for Mail.
        /// </summary>
        private static HUDScript Hud(TankController tank, Texture2D reticle)
        {
            var hud = new GameObject("HUD").AddComponent<HUDScript>();
            hud.PlayerTank = tank;
            // Each avatar is a blank 64 by 64 texture whose name is what Program prints for the
            // open message.
            hud.AlfredAvatar = new Texture2D(64, 64) { name = "Alfred" };
            hud.KatieAvatar = new Texture2D(64, 64) { name = "Katie" };
            hud.HayleyAvatar = new Texture2D(64, 64) { name = "Hayley" };
            hud.GenericEmployeeAvatar = new Texture2D(64, 64) { name = "Employee" };
            hud.CursorReticle = reticle;
            hud.EmailPanel = new GameObject("EmailPanel").transform;
            // The panel starts at scale zero, which Program reads as no open message.
            hud.EmailPanel.transform.localScale = new Vector3(0, 0, 0);
            hud.EmailSubject = Make("EmailSubject", hud.EmailPanel.gameObject, default(Vector3)).AddComponent<Text>();
            hud.EmailBody = Make("EmailBody", hud.EmailPanel.gameObject, default(Vector3)).AddComponent<Text>();
            hud.EmailAvatar = Make("EmailAvatar", hud.EmailPanel.gameObject, default(Vector3)).AddComponent<RawImage>();

            // The scene's pointer event trigger on the inbox: the system pointer over it, the reticle off it.
            var inbox = new GameObject("Inbox").AddComponent<PointerTrigger>();
            inbox.Enter = hud.MousePointerNeeded;
            inbox.Exit = hud.MouseReticleNeeded;
            // The five handlers fix the number of inbox buttons: button i gets the i-th one, so
            // Button2 calls Button2Clicked.
            var clicks = new Action[] { hud.Button0Clicked, hud.Button1Clicked, hud.Button2Clicked, hud.Button3Clicked, hud.Button4Clicked };
            hud.Buttons = new Button[clicks.Length];
            for (int i = 0; i < clicks.Length; i++)
            {
                // Each button sits under Inbox with a ButtonDetails and a child Text, and starts
                // not interactable, which Program prints as "-".
                var button = Make("Button" + i, inbox.gameObject, default(Vector3));
                button.AddComponent<ButtonDetails>();
                Make("Button" + i + "Text", button, default(Vector3)).AddComponent<Text>();
                hud.Buttons[i] = button.AddComponent<Button>();
                hud.Buttons[i].interactable = false;
                hud.Buttons[i].onClick.AddListener(clicks[i]);
            }

            hud.HealthBarForeground = new GameObject("HealthBarForeground");
            hud.HealthBarForeground.AddComponent<RawImage>().material = new Material { name = "HealthBar" };
            hud.MissonTimer = 300;
            hud.MissonTimerText = new GameObject("MissionTimer").AddComponent<Text>();
            return hud;
        }

        /// <summary>
        /// Seven messages become children of the Mail object: four scheduled ones, the first of
        /// which triggers the game start, and three left unscheduled at the default time of 0.
        /// </summary>
        private static void Mail(HUDScript hud)
        {
            var mail = new GameObject("Mail").AddComponent<EmailManager>();
            mail.HUDScript = hud;
            Message(mail, "Welcome aboard", "Hold the ring until the timer runs out. Reading this starts the clock.", EmailMessage.EmailAvatar.Alfred, 301, true);
            Message(mail, "Status report", "Please file your status report by end of shift.", EmailMessage.EmailAvatar.Katie, 270, false, 5);
            Message(mail, "Supply drop delayed", "The repair kits are late. Hold Space to repair by hand.", EmailMessage.EmailAvatar.Hayley, 180, false, 10);
            Message(mail, "Nearly there", "One more minute and the relief column arrives.", EmailMessage.EmailAvatar.Alfred, 60, false, 5);
            Message(mail, "Cake in the break room", "Someone left a cake. It has sprinkles.", EmailMessage.EmailAvatar.GenericEmployee);
            Message(mail, "Parking permits", "Tanks may not park in the visitor spaces.", EmailMessage.EmailAvatar.Katie);
            Message(mail, "Mandatory fun", "The team outing is on Friday. Attendance is required.", EmailMessage.EmailAvatar.GenericEmployee);
        }

        /// <summary>
        /// A positive at schedules the message with that many on its timer; the default 0 leaves it
        /// unscheduled. "Status report" thus gets Scheduled true, TimerRemaining 270 and
        /// PlusOrMinusSeconds 5.
        /// </summary>
        private static void Message(EmailManager mail, string subject, string body, EmailMessage.EmailAvatar avatar, float at = 0, bool startsGame = false, float plusOrMinus = 0)
        {
            var message = Make("Message: " + subject, mail.gameObject, default(Vector3)).AddComponent<EmailMessage>();
            message.Subject = subject;
            message.Body = body;
            message.Avatar = avatar;
            message.Scheduled = at > 0;
            message.TimerRemaining = at;
            message.PlusOrMinusSeconds = plusOrMinus;
            message.TriggersGameStart = startsGame;
        }

        /// <summary>
        /// Builds the enemy manager, aimed at the tank and terrain with its own AudioSource and
        /// death clip, and gives it five enemy prefabs and three egg prefabs.
        /// </summary>
        private static void Enemies(TankController tank, GameObject terrain)
        {
            var manager = new GameObject("EnemyManager").AddComponent<EnemyManager>();
            manager.PlayerObject = tank.gameObject;
            manager.TerrainObject = terrain;
            manager.Target = tank;
            manager.EnemySounds = manager.gameObject.AddComponent<AudioSource>();
            manager.DeathSound = new AudioClip { name = "Death" };

            // Maximum health, then melee damage, range and cooldown: Blergling 20 and 1, 4, 1;
            // volatile Blergling 10 and 5, 4, 1; Ultralisk 120 and 4, 6, 2.
            var blergling = Enemy<BlerglingController>("Blergling", 20);
            Melee(blergling, 1, 4, 1);
            manager.BlerglingPrefab = blergling.gameObject;

            var volatileBlergling = Enemy<VolatileBlerglingController>("VolatileBlergling", 10);
            Melee(volatileBlergling, 5, 4, 1);
            volatileBlergling.Explosion = EngineHost.Prefab("BlerglingExplosion");
            volatileBlergling.Explosion.AddComponent<BlerglingExplosionController>();
            manager.VolatileBlerglingPrefab = volatileBlergling.gameObject;

            // Ranged enemies fire prefab projectiles: the Hydralisk a laser of speed 30 with a
            // flash effect, the Mutalisk spit with no spawn effect.
            var laser = EngineHost.Prefab("HydraliskLaser");
            laser.AddComponent<HydraliskLaserController>().Speed = 30;
            var flash = EngineHost.Prefab("HydraliskLaserFlash");
            flash.AddComponent<HydraliskLaserFlashController>();
            var hydralisk = Enemy<HydraliskController>("Hydralisk", 40);
            Ranged(hydralisk, laser, flash, 2, 40, 2);
            manager.HydraliskPrefab = hydralisk.gameObject;

            var spit = EngineHost.Prefab("MutaliskSpit");
            spit.AddComponent<MutaliskSpitController>();
            var mutalisk = Enemy<MutaliskController>("Mutalisk", 30);
            Ranged(mutalisk, spit, null, 1, 30, 2);
            manager.MutaliskPrefab = mutalisk.gameObject;

            var ultralisk = Enemy<UltraliskController>("Ultralisk", 120);
            Melee(ultralisk, 4, 6, 2);
            manager.UltraliskPrefab = ultralisk.gameObject;

            // Each egg is itself an enemy with 15 health that carries the type it hatches.
            manager.BlerglinEggPrefab = Egg("BlerglingEgg", EnemyType.Blergling);
            manager.HydraliskEggPrefab = Egg("HydraliskEgg", EnemyType.Hydralisk);
            manager.VolatileBleglingEggPrefab = Egg("VolatileBlerglingEgg", EnemyType.VolatileBlergling);
        }

        /// <summary>
        /// Every enemy is a prefab with a 2 by 2 by 2 collider raised 1, so it rests on its origin,
        /// plus the T controller holding maxHealth.
        /// </summary>
        private static T Enemy<T>(string name, int maxHealth) where T : EnemyControllerBase
        {
            var prefab = EngineHost.Prefab(name);
            Box(prefab, new Vector3(0, 1, 0), new Vector3(2, 2, 2));
            var enemy = prefab.AddComponent<T>();
            enemy.MaxHealth = maxHealth;
            return enemy;
        }

        private static GameObject Egg(string name, EnemyType hatches)
        {
            var egg = Enemy<EggController>(name, 15);
            egg.Hatches = hatches;
            return egg.gameObject;
        }

        private static void Melee(EnemyControllerBase enemy, int damage, float range, float cooldown)
        {
            enemy.MeleeAttack = true;
            enemy.MeleeAttackDamage = damage;
            enemy.MeleeAttackRange = range;
            enemy.MeleeAttackCooldown = cooldown;
        }

        private static void Ranged(EnemyControllerBase enemy, GameObject projectile, GameObject effect, int damage, float range, float cooldown)
        {
            enemy.RangedAttack = true;
            enemy.RangedAttackProjectile = projectile;
            enemy.RangedAttackSpawnEffect = effect;
            enemy.RangedAttackDamage = damage;
            enemy.RangedAttackRange = range;
            enemy.RangedAttackCooldown = cooldown;
            // The projectile leaves from a SpawnPoint child that Make places at (0, 2, 2).
            enemy.RangedAttackSpawnPoint = Make("SpawnPoint", enemy.gameObject, new Vector3(0, 2, 2)).transform;
        }

        /// <summary>
        /// The Text shows the object's own name at size 32, and T goes on the same object, returned
        /// so the caller can set its fields.
        /// </summary>
        private static T MenuText<T>(string name) where T : TextButton
        {
            var text = new GameObject(name).AddComponent<Text>();
            text.text = name;
            text.fontSize = 32;
            return text.gameObject.AddComponent<T>();
        }

        /// <summary>A new object at a world position, under parent when there is one.</summary>
        private static GameObject Make(string name, GameObject parent, Vector3 position)
        {
            var go = new GameObject(name);
            // A null parent leaves the object at the root; the position is set after the parent,
            // and in world space.
            go.transform.parent = parent?.transform;
            go.transform.position = position;
            return go;
        }

        private static void Box(GameObject go, Vector3 center, Vector3 size)
        {
            var box = go.AddComponent<BoxCollider>();
            box.center = center;
            box.size = size;
        }
    }

    /// <summary>
    /// Stands in for the engine's pointer event trigger that the scene sets on the inbox: it calls
    /// Enter and Exit on pointer enter and exit.
    /// </summary>
    public sealed class PointerTrigger : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
    {
        /// <summary>
        /// Enter and Exit must be set before any pointer event reaches this object, since the
        /// handlers invoke them directly.
        /// </summary>
        public Action Enter;

        public Action Exit;

        public void OnPointerEnter(PointerEventData eventData) => this.Enter();

        public void OnPointerExit(PointerEventData eventData) => this.Exit();
    }
}
