/*
 * Loads the plugin once per process: the static constructor writes a settings file, creates the
 * plugin and keeps its console output. Each test then sets options through the plugin's own config
 * entries, spawns stub objects, calls their engine methods by hand and checks what the patches
 * wrote. The settings, the applied patches, the explosion prefab and the stub's scene list are
 * shared by every test and outlive each one. For that reason each test sets every option it reads,
 * and the helpers that change global state restore it in finally blocks.
 */
using System;
using System.IO;
using System.Linq;
using BepInEx.Configuration;
using HarmonyLib;
using UnityEngine;
using Xunit;

namespace WeaponStatEditor.Tests
{
    /// <summary>
    /// Loads the plugin once, as BepInEx does, from a settings file written here, then drives the
    /// game's objects and reads back what the patches wrote. Tests in one class never run in
    /// parallel, which the process-wide patches and click input need.
    /// </summary>
    public class PluginTests
    {
        private static readonly WeaponPropertyEditor plugin;
        private static readonly string log;

        static PluginTests()
        {
            // The file must exist before the plugin is created, because a value stored in it wins
            // over the plugin's default. Its name is the GUID plus .cfg, as BaseUnityPlugin builds
            // the path. The ## line is skipped as a comment, and -20 is read as it stands.
            Directory.CreateDirectory(Path.Combine("BepInEx", "config"));
            File.WriteAllText(Path.Combine("BepInEx", "config", "Galverio.WeaponStatEditor.cfg"),
                "[General]\nGreetingText = Hello from the settings file\n\n" +
                "[Player]\n## How fast the player will move\nPlayer Movement Speed = 500.5\nPlayer Jump Power = 120\n" +
                "Player Air Acceleration = 3000\nPlayer Walljump Power = -20\n");
            // Console output is captured only while the plugin loads. It is restored in finally so
            // that an exception from Awake cannot leave every later write going into the buffer.
            TextWriter console = Console.Out;
            StringWriter captured = new StringWriter();
            Console.SetOut(captured);
            try
            {
                plugin = new GameObject("BepInEx_Manager").AddComponent<WeaponPropertyEditor>();
            }
            finally
            {
                Console.SetOut(console);
            }
            log = captured.ToString();
        }

        /// <summary>
        /// The plugin bound every key at load, so Bind returns that same entry and ignores this
        /// default and description before the value is assigned. T must match the type the plugin
        /// bound, or the cast inside Bind throws. A misspelled key makes a fresh entry the plugin
        /// never reads, so the setting silently does nothing.
        /// </summary>
        private static void Set<T>(string section, string key, T value)
        {
            plugin.Config.Bind(section, key, value, "").Value = value;
        }

        private static T Spawn<T>() where T : Component, new()
        {
            // The object is named after the type and stays out of the stub's scene list, so
            // FindObjectsOfType never sees it.
            return new GameObject(typeof(T).Name).AddComponent<T>();
        }

        private static void Click(Action frame)
        {
            // Button 0 is down only for the frame the callback runs. The finally block puts -1
            // back, so a failed assertion cannot leave the button held for other tests.
            Input.buttonDownThisFrame = 0;
            try
            {
                frame();
            }
            finally
            {
                Input.buttonDownThisFrame = -1;
            }
        }

        private static RevolverBeam Beam(BeamType type)
        {
            RevolverBeam beam = Spawn<RevolverBeam>();
            beam.beamType = type;
            beam.Start();
            return beam;
        }

        // The explosion that one revolver hit leaves in the scene, or null when it leaves none.
        private static Explosion RevolverHit()
        {
            // Nothing is ever destroyed, so explosions from earlier hits in any test stay in the
            // scene list, and new copies are appended at its end. Counting first and skipping that
            // many leaves only what this hit made, or null when it made none.
            int before = UnityEngine.Object.FindObjectsOfType<Explosion>().Length;
            Beam(BeamType.Revolver).HitSomething();
            return UnityEngine.Object.FindObjectsOfType<Explosion>().Skip(before).FirstOrDefault();
        }

        private static Projectile Bullet(bool playerBullet)
        {
            Projectile bullet = Spawn<Projectile>();
            bullet.playerBullet = playerBullet;
            bullet.Start();
            return bullet;
        }

        [Fact]
        public void LoadTakesTheFileValuesLogsAndAppliesEveryPatch()
        {
            Assert.Contains("Plugin Galverio.WeaponStatEditor is loaded!", log);
            Assert.Contains("Hello from the settings file", log);
            // The count covers methods patched by any Harmony instance in the process, not only
            // this plugin's.
            Assert.Equal(14, Harmony.GetAllPatchedMethods().Count());
        }

        [Fact]
        public void PlayerSpawnTakesTheMovementSettings()
        {
            NewMovement player = Spawn<NewMovement>();
            player.Start();
            // The stub's Start sets 750, 90, 6000 and 150, so seeing the file's 500.5, 120, 3000
            // and -20 shows the settings are written after Start.
            Assert.Equal((500.5f, 120f, 3000f, -20f), (player.walkSpeed, player.jumpPower, player.airAcceleration, player.wallJumpPower));
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void PlayerFrameOptionsResetTheirAmountsOnlyWhenOn(bool on)
        {
            Set("Player", "Infinite Stamina", on);
            Set("Player", "Toggle no anti-hp", on);
            Set("Player", "Infinite Rocket Rides", on);
            NewMovement player = Spawn<NewMovement>();
            player.Start();
            player.stamina = 0f;
            player.hardDamage = 40f;
            player.rocketRides = 3;
            player.Update();
            // With the options on, 300 and 0 are what the stub's FullStamina and ResetHardDamage
            // set, and rides drop to 0. With them off, the empty stub Update leaves the planted 0,
            // 40 and 3.
            Assert.Equal(on ? (300f, 0f, 0) : (0f, 40f, 3), (player.stamina, player.hardDamage, player.rocketRides));
        }

        [Fact]
        public void InstafireShootsOnTheClickFrameOnly()
        {
            Set("Revolver", "Revolver Instafire", true);
            Set("Shotgun", "Shotgun Instafire Toggle", true);
            Revolver revolver = Spawn<Revolver>();
            Shotgun shotgun = Spawn<Shotgun>();
            revolver.Update();
            shotgun.Update();
            // Plain frames fire nothing, so the one shot each weapon fires below comes from the
            // click frame alone.
            Assert.Equal((0, 0), (revolver.shotsFired, shotgun.shotsFired));
            Click(() => { revolver.Update(); shotgun.Update(); });
            Assert.Equal((1, 1), (revolver.shotsFired, shotgun.shotsFired));
        }

        [Fact]
        public void RevolverBeamTakesForceAndDamageMultiplierOtherBeamsDoNot()
        {
            Set("Revolver", "Revolver Bullet Force", -200f);
            Set("Revolver", "Revolver Damage Multiplier", 2.5f);
            RevolverBeam revolver = Beam(BeamType.Revolver);
            // A negative force of -200 is taken as it stands; the Railgun beam keeps the stub's
            // false, 5000 and 1.
            Assert.Equal((true, -200f, 2.5f), (revolver.canHitProjectiles, revolver.bulletForce, revolver.damage));
            RevolverBeam other = Beam(BeamType.Railgun);
            Assert.Equal((false, 5000f, 1f), (other.canHitProjectiles, other.bulletForce, other.damage));
        }

        [Fact]
        public void RevolverHitExplodesAsACopyOfThePrefab()
        {
            Set("Revolver", "Revolver Damage Multiplier", 1.5f);
            Set("Revolver Explosion", "Revolver Explodes?", true);
            Set("Revolver Explosion", "Revolver Explosion Damage Overide (Read info)", 12f);
            Set("Revolver Explosion", "Revolver Explosion Radius", 3f);
            Set("Revolver Explosion", "Revolver Explosion Expansion Rate", 2f);
            Set("Revolver Explosion", "Revolver Explosion Friendly Fire?", false);
            Set("Revolver Explosion", "Revolver Explosion Unblockable?", true);
            Explosion prefab = WeaponPropertyEditor.explosion.GetComponentInChildren<Explosion>();
            // The prefab's values are recorded to show that the hit changes only its copy. The
            // stub gives each copied component its own int, float and bool fields.
            var before = (prefab.damage, prefab.maxSize, prefab.speed, prefab.electric);

            Explosion made = RevolverHit();
            Assert.Equal((12, 3f, 2f, false, true, true), (made.damage, made.maxSize, made.speed, made.friendlyFire, made.unblockable, made.electric));
            Assert.Equal(before, (prefab.damage, prefab.maxSize, prefab.speed, prefab.electric));

            Set("Revolver Explosion", "Revolver Explosion Damage Overide (Read info)", 0f);
            // With the override at 0 the test expects 2, the beam's 1 × 1.5 = 1.5 as a whole
            // number; an override above 0, like the 12 above, is used as it is.
            Assert.Equal(2, RevolverHit().damage);

            Set("Revolver Explosion", "Revolver Explodes?", false);
            Assert.Null(RevolverHit());
        }

        [Fact]
        public void RocketLauncherAndRocketsTakeTheirSettingsGrenadesDoNot()
        {
            Set("Rocket Launcher", "Rocket Launcher Rate of Fire", 0.5f);
            Set("Rocket Launcher", "Rocket Launcher Damage Multiplier", 3f);
            Set("Rocket Launcher", "Rocket Speed", 40f);
            RocketLauncher launcher = Spawn<RocketLauncher>();
            launcher.Start();
            Assert.Equal(0.5f, launcher.rateOfFire);
            Grenade rocket = Spawn<Grenade>();
            rocket.rocket = true;
            rocket.Start();
            Assert.Equal((3f, 40f), (rocket.totalDamageMultiplier, rocket.rocketSpeed));
            Grenade grenade = Spawn<Grenade>();
            grenade.Start();
            Assert.Equal((1f, 100f), (grenade.totalDamageMultiplier, grenade.rocketSpeed));
        }

        [Fact]
        public void BlueFistTakesDamageCooldownAndForce()
        {
            Set("Fist", "Blue Fist Damage Multiplier", 2f);
            Set("Fist", "Blue Fist Cooldown", 0.5f);
            Set("Fist", "Blue Fist Force Multiplier", 1.5f);
            Punch punch = Spawn<Punch>();
            punch.Start();
            // Against the stub's 1, 2 and 25: damage 1 × 2 = 2 and force 25 × 1.5 = 37.5 fit
            // multipliers. The cooldown becomes the setting itself, 0.5, not 2 × 0.5 = 1.
            Assert.Equal((2f, 0.5f, 37.5f), (punch.damage, punch.cooldownCost, punch.force));
        }

        [Fact]
        public void PlayerPelletsTakeDamageSpeedAndExplosionsOtherBulletsDoNot()
        {
            Set("Shotgun", "Shotgun Damage", 2.5f);
            Set("Shotgun", "Shotgun Bullet Speed", 80f);
            Set("Shotgun Pellet Explosions", "Enable Shotgun Pellet Explosions", true);
            Set("Shotgun Pellet Explosions", "Shotgun Explosions use Basedamage", true);
            Set("Shotgun Pellet Explosions", "Overide Shotgun Pellet damage (INT ONLY, NO DECIMALS)", 9);
            Set("Shotgun Pellet Explosions", "Shotgun Explosion Friendly Fire", true);
            Set("Shotgun Pellet Explosions", "Shot Explosion Size (Read discription by clicking on the (i) Icon)", 0.5f);
            Set("Shotgun Pellet Explosions", "Shotgun Explosion Expansion Speed", 0.25f);
            Set("Shotgun Pellet Explosions", "Shot Explosion is Unblockable?", true);
            Explosion[] prefab = WeaponPropertyEditor.explosion.GetComponentsInChildren<Explosion>();
            // Every Explosion in the prefab is recorded, to check below that building the pellet's
            // effect left all of them unchanged.
            var before = prefab.Select(e => (e.damage, e.maxSize, e.speed, e.lowQuality)).ToArray();

            Projectile pellet = Bullet(true);
            Assert.Equal((2.5f, 80f, true, false), (pellet.damage, pellet.speed, pellet.explosive, pellet.bigExplosion));
            // On impact the game spawns a copy of the pellet's explosion effect.
            GameObject impact = UnityEngine.Object.Instantiate(pellet.explosionEffect, default, Quaternion.identity);
            Explosion exp = impact.GetComponentInChildren<Explosion>();
            // With Basedamage on, the pellet's 2.5 damage ends up as the int 2 and the override 9
            // goes unused; size, speed and both flags come from the settings.
            Assert.Equal((2, 0.5f, 0.25f, true, true, true), (exp.damage, exp.maxSize, exp.speed, exp.friendlyFire, exp.unblockable, exp.lowQuality));
            // GetComponentsInChildren skips inactive objects, so this passes whether Sphere_8 (1)
            // was removed from the copy or switched off.
            Assert.DoesNotContain(impact.GetComponentsInChildren<Explosion>(), e => e.gameObject.name == "Sphere_8 (1)");
            Assert.Equal(before, prefab.Select(e => (e.damage, e.maxSize, e.speed, e.lowQuality)));

            Set("Shotgun Pellet Explosions", "Shotgun Explosions use Basedamage", false);
            // With Basedamage off, the override 9 is used. includeInactive finds the Explosion
            // even if it sits on an inactive object.
            Assert.Equal(9, Bullet(true).explosionEffect.GetComponentInChildren<Explosion>(true).damage);

            Projectile enemy = Bullet(false);
            // An enemy projectile keeps the stub's 1 and 66, is not explosive and gets no effect.
            Assert.Equal((1f, 66f, false, null), (enemy.damage, enemy.speed, enemy.explosive, enemy.explosionEffect));
        }

        [Fact]
        public void NailsSawsAndTheirLaunchersTakeTheirSettings()
        {
            Set("Nailgun", "Nail Damage", 0.5f);
            Set("Nailgun", "Nailgun Firerate", 3f);
            Set("Nailgun", "Nailgun spread", 10f);
            Set("Sawblade Launcher", "Saw Damage", 2f);
            Set("Sawblade Launcher", "Sawblade Firerate", 12f);
            Set("Sawblade Launcher", "Sawblade Spread", 5f);
            foreach (bool saws in new[] { false, true })
            {
                Nail nail = Spawn<Nail>();
                nail.sawblade = saws;
                nail.Start();
                Nailgun nailgun = Spawn<Nailgun>();
                nailgun.altVersion = saws;
                nailgun.Start();
                // Sawblades take the Sawblade Launcher section and nails the Nailgun one; both
                // differ from the stub's 1, 4 and 20.
                Assert.Equal(saws ? (2f, 12f, 5f) : (0.5f, 3f, 10f), (nail.damage, nailgun.fireRate, nailgun.spread));
            }
        }

        [Fact]
        public void ChainsawDamageAndNailAmmoAreFixed()
        {
            Chainsaw chainsaw = Spawn<Chainsaw>();
            chainsaw.Start();
            WeaponCharges charges = Spawn<WeaponCharges>();
            charges.MaxCharges();
            // No setting is touched here. Yet 100, 200 and 100 differ from the stub's 1, 100 and
            // 10, so the patches write these values whatever the settings say.
            Assert.Equal((100f, 200f, 100f), (chainsaw.damage, charges.naiAmmo, charges.naiSaws));
        }

        [Theory]
        [InlineData("Preset Crazy?", false)]
        [InlineData("Preset Crazy Explosions?", true)]
        public void PresetsRemoveCooldownsWhateverTheTogglesSay(string preset, bool explodes)
        {
            // Every toggle is switched off first, so the shots and explosions below can only come
            // from the preset.
            Set("Revolver", "Revolver Instafire", false);
            Set("Shotgun", "Shotgun Instafire Toggle", false);
            Set("Revolver Explosion", "Revolver Explodes?", false);
            Set("Shotgun Pellet Explosions", "Enable Shotgun Pellet Explosions", false);
            Set("(Start here) Presets", preset, true);
            try
            {
                Revolver revolver = Spawn<Revolver>();
                Shotgun shotgun = Spawn<Shotgun>();
                Click(() => { revolver.Update(); shotgun.Update(); });
                Assert.Equal((1, 1), (revolver.shotsFired, shotgun.shotsFired));
                Assert.Equal(explodes, RevolverHit() != null);
                Assert.Equal(explodes, Bullet(true).explosive);
            }
            finally
            {
                // The preset is switched off again in finally, since settings are shared by all
                // tests and it overrides their toggles.
                Set("(Start here) Presets", preset, false);
            }
        }
    }
}
