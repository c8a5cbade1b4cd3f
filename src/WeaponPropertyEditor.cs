/*
 * Binds one config entry per stat and toggle when the plugin loads, loads the game's explosion
 * prefab and makes a private copy of it, then installs Harmony postfixes on movement and weapon
 * components. Most postfixes run after a component's Start and overwrite its private fields from
 * the config, so a changed entry only affects objects started afterwards; the Update postfixes
 * reread entries every frame. The entries and prefab references are static, so the nested patch
 * classes read them directly. Awake must fill them before PatchAll, because the patches
 * dereference them. The two presets share the instafire checks, and only the explosion preset also
 * forces explosions.
 */
using BepInEx;
using HarmonyLib;
using UnityEngine;
using System.Reflection;
using System;
using Logger = BepInEx.Logging.Logger;
using BepInEx.Logging;
using WeaponStatEditor.Prefabs;
using UnityEngine.AddressableAssets;
using BepInEx.Configuration;

namespace WeaponStatEditor
{
    /// <summary>
    /// Registers the class as a plugin under the id, name and version constants, loads it only in
    /// the game's executable, and refuses to load unless the named plugin it depends on is present.
    /// </summary>
    [BepInPlugin(modGUID, modName, modVersion)]
    [BepInProcess("ULTRAKILL.exe")]
    [BepInDependency("Hydraxous.ULTRAKILL.Configgy", BepInDependency.DependencyFlags.HardDependency)]
    public class WeaponPropertyEditor : BaseUnityPlugin
    {
        /// <summary>
        /// Uses the same id string as the plugin GUID; PatchAll in Awake applies the patch classes
        /// through this instance.
        /// </summary>
        private readonly Harmony harmony = new Harmony("Galverio.WeaponStatEditor");
        /// <summary>
        /// Static so the nested patch classes can log; it stays null until Awake assigns the
        /// plugin's own log source to it.
        /// </summary>
        internal static ManualLogSource Logger;


        /// <summary>
        /// These are constants because attribute arguments must be compile-time values.
        /// </summary>
        private const string modGUID = "Galverio.WeaponStatEditor";
        private const string modName = "Galverio's Weapon And Player Stat Editor";
        private const string modVersion = "0.0.1.1";

        /// <summary>
        /// Template instantiated at each revolver hit; the revolver explosion settings are written
        /// to each new instance, not to this prefab.
        /// </summary>
        public static GameObject explosion;
        public static GameObject superExplosion;
        /// <summary>
        /// A single copy that every player projectile is pointed at; each such projectile's Start
        /// rewrites its Explosion settings, so all of them use the latest config values.
        /// </summary>
        public static GameObject shotExplosion;
        



        // Declaring Config Items
        private static ConfigEntry<string> C_greeting;

        /// <summary>
        /// Each entry's Value is read at the moment a patch runs, so the entries must exist before
        /// any patched component starts.
        /// </summary>
        private static ConfigEntry<float> C_PlayerMovementSpeed;
        private static ConfigEntry<float> C_PlayerJumpPower;
        private static ConfigEntry<float> C_PlayerAirAcceleration;
        private static ConfigEntry<float> C_PlayerWallJumpPower;
        private static ConfigEntry<bool> C_PlayerInfiniteStamina;
        private static ConfigEntry<bool> C_PlayerNoAntiHp;
        private static ConfigEntry<bool> C_PlayerInfiniteRocketRides;


        private static ConfigEntry<float> C_RocketLauncherRateOfFire;
        private static ConfigEntry<float> C_RocketDamageMultiplier;
        private static ConfigEntry<float> C_RocketSpeed;
        private static ConfigEntry<bool> C_RocketSuperExplosion;
        private static ConfigEntry<float> C_RocketExplosionSize;

        private static ConfigEntry<bool> C_Instafire_Revolver;
        private static ConfigEntry<float> C_RevolverDamageMultiplier;
        private static ConfigEntry<float> C_RevolverBulletForce;
        private static ConfigEntry<bool> C_RevolverExplodes;
        private static ConfigEntry<float> C_RevolverExplosionDamage;
        private static ConfigEntry<float> C_RevolverExplosionSize;
        private static ConfigEntry<bool> C_RevExplosionFriendlyFire;
        private static ConfigEntry<float> C_RevExplosionSpeed;
        private static ConfigEntry<bool> C_RevExplosionUnblockable;

        private static ConfigEntry<float> C_BlueFistDamageMultiplier;
        private static ConfigEntry<float> C_BlueFistCooldown;
        private static ConfigEntry<float> C_BlueFistForceMultiplier;

        private static ConfigEntry<float> C_ShotgunDamage;
        private static ConfigEntry<float> C_ShotgunBulletSpeed;
        private static ConfigEntry<bool> C_ShotgunInstafire;
        private static ConfigEntry<bool> C_EnableShotgunPelletExplosions;
        private static ConfigEntry<bool> C_ShotExplosionsUsesBaseDamage;
        private static ConfigEntry<int> C_ShotExplosionDamageOveride;
        private static ConfigEntry<bool> C_ShotExplosionFriendlyFire;
        private static ConfigEntry<float> C_ShotExplosionSpeed;
        private static ConfigEntry<float> C_ShotExplosionSize;
        private static ConfigEntry<bool> C_ShotUnblockable;

        private static ConfigEntry<float> C_NailgunFirerate;
        private static ConfigEntry<float> C_NailgunSpread;
        private static ConfigEntry<float> C_NailDamage;

        private static ConfigEntry<float> C_SawbladeFirerate;
        private static ConfigEntry<float> C_SawbladeSpread;
        private static ConfigEntry<float> C_SawDamage;

        /// <summary>
        /// Presets only add to the individual toggles: P_Crazy forces revolver and shotgun
        /// instafire, while P_CrazyExplosions does the same and also forces revolver and pellet
        /// explosions; neither one changes any numeric stat.
        /// </summary>
        private static ConfigEntry<bool> P_Crazy;
        private static ConfigEntry<bool> P_CrazyExplosions;


        /// <summary>
        /// Runs once when the plugin loads: it binds entries, logs, loads and copies the prefabs,
        /// then patches, in that order so that no patch can see a null entry or prefab.
        /// </summary>
        void Awake()
        {
            // Bind returns the stored value from the config file when the section and key already
            // exist, and otherwise writes the default; renaming a key therefore starts that entry
            // over at its default.
            C_greeting                         = Config.Bind("General", "GreetingText", "Hello! Thank you for downloading Galverio's 1st mod ever! Bashing my head against the walltrying to learn how to use Harmony X was surprisingly fun! I have more planned, so stay tuned!", "The Greeting Text to show when the game is launched. Its entirely useless, but I had to learn how to use configs somehow!");

            //BindConfigs
        C_PlayerMovementSpeed     = Config.Bind("Player", "Player Movement Speed", 750f, "How fast the player will move");
        C_PlayerJumpPower         = Config.Bind("Player", "Player Jump Power", 90f, "How high the player will jump");
        C_PlayerAirAcceleration   = Config.Bind("Player", "Player Air Acceleration", 6000f, "How fast the player will change directions in midair");
        C_PlayerWallJumpPower     = Config.Bind("Player", "Player Walljump Power", 150f, "How high and far the wall will push you when you jump off it. Don't try to make this negative (Which means you should try it)");
        C_PlayerInfiniteStamina   = Config.Bind("Player", "Infinite Stamina", false, "Decides wether or not you will drain stamina. Works surprisingly well, with no annoying bar recover noise every frame.");
        C_PlayerNoAntiHp          = Config.Bind("Player", "Toggle no anti-hp", false, "Do you want anti hp or do you wanna go HAM (Probably breaks game balance)");
        C_PlayerInfiniteRocketRides = Config.Bind("Player", "Infinite Rocket Rides", false, "Toggles Infinite Rocket Rides");

        C_Instafire_Revolver        = Config.Bind("Revolver", "Revolver Instafire", false, "Decides weather or not the revolver will fire when you press mouse1, regardless of cooldown.");
        C_RevolverDamageMultiplier  = Config.Bind("Revolver", "Revolver Damage Multiplier", 1.0f, "A multiplier for the revolver's overall damage.");
        C_RevolverBulletForce       = Config.Bind("Revolver", "Revolver Bullet Force", 5000f, "How much force will be exerted on enemies who are shot with the revolver. I wonder what negative values do?");
        C_RevolverExplodes          = Config.Bind("Revolver Explosion", "Revolver Explodes?", true, "Enables the below options");
        // A value of zero switches the explosion to the revolver multiplier instead; see
        // RevolverExplosionOveride.
        C_RevolverExplosionDamage   = Config.Bind("Revolver Explosion", "Revolver Explosion Damage Overide (Read info)", 10000f, "If set to 0, will use base revolver damage (also definable). Otherwise, will round damage to nearest int.");
        C_RevolverExplosionSize     = Config.Bind("Revolver Explosion", "Revolver Explosion Radius", 1f, "How big the explosion from the revolver is. You'll need to up the speed value if you wanna make this bigger.");
        C_RevExplosionSpeed         = Config.Bind("Revolver Explosion", "Revolver Explosion Expansion Rate", 1f, "How fast the explosion will fade away.");
        C_RevExplosionFriendlyFire  = Config.Bind("Revolver Explosion", "Revolver Explosion Friendly Fire?", true , "Will the explosion effect you? Can you damage boost with it?");
        C_RevExplosionUnblockable   = Config.Bind("Revolver Explosion", "Revolver Explosion Unblockable?", true, "Can enemies with armor block the explosion?");

        C_RocketLauncherRateOfFire  = Config.Bind("Rocket Launcher", "Rocket Launcher Rate of Fire", 1f, "How fast the rocket launcher will fire.");
        C_RocketDamageMultiplier    = Config.Bind("Rocket Launcher", "Rocket Launcher Damage Multiplier", 1.0f, "Sets how much the Damage Multiplier of a ROCKET will be.");
        C_RocketSpeed               = Config.Bind("Rocket Launcher", "Rocket Speed", 100f, "How fast the rocket launcher goes. It's really fast by default, and might break collision if it's too fast (Depends on wether it raytraces or not)");

        C_BlueFistDamageMultiplier  = Config.Bind("Fist", "Blue Fist Damage Multiplier", 1f, "Multiplier for Blue Fist damage");
        C_BlueFistCooldown          = Config.Bind("Fist", "Blue Fist Cooldown", 2f, "The cooldown for the blue fist. Set to 2 in the vanilla game. Not in seconds.");
        C_BlueFistForceMultiplier   = Config.Bind("Fist", "Blue Fist Force Multiplier", 1f, "A multiplier for the force the blue fist exerts. Doesn't have gameplay advantages, just for fun.");

        C_ShotgunInstafire          = Config.Bind("Shotgun", "Shotgun Instafire Toggle", true, "Toggles Shotgun Instafire (Will always fire when you press mouse1)");
        C_ShotgunDamage             = Config.Bind("Shotgun", "Shotgun Damage", 1f, "How much damage each individual shotgun pellet will do.");
        C_ShotgunBulletSpeed        = Config.Bind("Shotgun", "Shotgun Bullet Speed", 66f, "How fast the shotgun bullets will go. It's decently fast by default.");

        C_EnableShotgunPelletExplosions =       Config.Bind("Shotgun Pellet Explosions", "Enable Shotgun Pellet Explosions", true, "This makes every shotgun pellet explode on impact, with the damage equal to the base damage (by default)");
        C_ShotExplosionsUsesBaseDamage =        Config.Bind("Shotgun Pellet Explosions", "Shotgun Explosions use Basedamage", true, "Will the explosions from the shells have the same damage as the bullets?");
        // Only read when the base-damage toggle is off; because it is an int, it is assigned to
        // the explosion damage without rounding.
        C_ShotExplosionDamageOveride =          Config.Bind("Shotgun Pellet Explosions", "Overide Shotgun Pellet damage (INT ONLY, NO DECIMALS)", 0, "If you disabled Shotgun Explosions use Base damage, you can change the damage value here.");
        C_ShotExplosionFriendlyFire     =       Config.Bind("Shotgun Pellet Explosions", "Shotgun Explosion Friendly Fire", true, "Changes wether you will be hit by these explosions or not. Will disable rocket jumping using them.");
        C_ShotExplosionSize =                   Config.Bind("Shotgun Pellet Explosions", "Shot Explosion Size (Read discription by clicking on the (i) Icon)", 1.0f, "How big the explosions are. Smaller values are more satisfying. The default is good enough. Normal explosions are 6 by default in the base game.");
        C_ShotExplosionSpeed =                  Config.Bind("Shotgun Pellet Explosions", "Shotgun Explosion Expansion Speed", 0.125f, "How fast the explosion will fade out and expand. Recommended to be pretty fast, its more satisfying.");
        C_ShotUnblockable =                     Config.Bind("Shotgun Pellet Explosions", "Shot Explosion is Unblockable?", false, "Can the shot be blocked by armored enemies?");

        C_NailgunFirerate           = Config.Bind("Nailgun", "Nailgun Firerate", 4f, "How fast the nailgun will fire. The lower the value, the higher the firerate.");
        C_NailgunSpread             = Config.Bind("Nailgun", "Nailgun spread", 20f, "How far the nailgun's nails will stray from the cursor. The lower the value, the less the spread.");
        C_NailDamage                = Config.Bind("Nailgun", "Nail Damage", 0.185f, "How much damage each nail will do.");

        C_SawbladeFirerate          = Config.Bind("Sawblade Launcher", "Sawblade Firerate", 24f, "How often the sawblade fires a saw. The lower the value, the faster the firerate.");
        C_SawbladeSpread            = Config.Bind("Sawblade Launcher", "Sawblade Spread", 0f, "How much blades shot out will deviate from the crosshair. It usually has no spread, and I don't know why you would ever change this, but you can. Maybe you could mess around with negative values?");
        C_SawDamage                 = Config.Bind("Sawblade Launcher", "Saw Damage", 0.75f, "How much damage each sawblade does.");

        P_Crazy                     = Config.Bind("(Start here) Presets", "Preset Crazy?", false, "Disables weapon cooldowns, makes everything fast, damage remains the same.");
        P_CrazyExplosions           = Config.Bind("(Start here) Presets", "Preset Crazy Explosions?", false, "Does the same thing as Crazy, but adds explosions to it.");

            //Start and assign both the explosion and the super explosion
            Logger = base.Logger;
            // Logs through the source assigned on the line above, which must come first because
            // Logger starts out null.
            Logger.LogInfo($"Plugin {modGUID} is loaded!");
            Logger.LogInfo(C_greeting.Value);
            // Fetch blocks Awake until each Addressables load finishes, so both prefabs are ready
            // before PatchAll runs.
            explosion= Prefab.Fetch<GameObject>(Prefab.explosion_path);
            superExplosion = Prefab.Fetch<GameObject>(Prefab.explosionSuper_path);
            // Shotgun pellets get their own copy of the explosion to edit. It sits under an
            // inactive holder, so it never goes off itself, while the copies made from it do.
            GameObject shotExplosionHolder = new GameObject("Shot Explosion Holder");
            shotExplosionHolder.SetActive(false);
            DontDestroyOnLoad(shotExplosionHolder);
            // Instantiating under the holder's transform keeps the copy inactive in the hierarchy,
            // and DontDestroyOnLoad on its root keeps it alive across scene loads.
            shotExplosion = UnityEngine.Object.Instantiate(explosion, shotExplosionHolder.transform);

            // PatchAll finds every class in this assembly that is marked with HarmonyPatch,
            // including the nested ones below, and applies its postfix.
            harmony.PatchAll();
        }



        //- Player Movement Stats
        [HarmonyPatch(typeof(NewMovement), "Start")]
        class PlayerStats
        {
            /// <summary>
            /// Harmony fills parameters named with three underscores by reference from the private
            /// fields of those names, and fills __instance with the patched object; assigning to
            /// them writes the fields. This runs once per NewMovement after its Start, so the stats
            /// are set from the config each time a player object starts.
            /// </summary>
            [HarmonyPostfix]
            static void OveridePlayerMovementStats(NewMovement __instance, ref float ___jumpPower, ref float ___walkSpeed, ref float ___airAcceleration, ref float ___wallJumpPower, ref int ___rocketRides)
            {
                ___airAcceleration = C_PlayerAirAcceleration.Value;
                ___jumpPower = C_PlayerJumpPower.Value;
                ___walkSpeed = C_PlayerMovementSpeed.Value;
                ___wallJumpPower = C_PlayerWallJumpPower.Value;
            }

        }
        [HarmonyPatch(typeof(NewMovement), "Update")]
        class InfiniteStamina
        {
            /// <summary>
            /// Update runs every frame, so each enabled toggle is reapplied every frame, and
            /// turning one off in the config takes effect on the next frame.
            /// </summary>
            [HarmonyPostfix]
            static void AlwaysInfiniteStamina(NewMovement __instance, ref int ___rocketRides) {
                if (C_PlayerInfiniteStamina.Value)
                {
                    __instance.FullStamina();
                }
                if (C_PlayerNoAntiHp.Value)
                {
                    __instance.ResetHardDamage();
                }
                if (C_PlayerInfiniteRocketRides.Value)
                {
                    // Because the ride counter is reset every frame, it never stays above zero for
                    // longer than one frame.
                    ___rocketRides = 0;
                }
            }
        }
        //- Revolver:
        [HarmonyPatch(typeof(Revolver), "Update")]
        class RemoveRevolverCooldown
        {
            /// <summary>
            /// GetMouseButtonDown is true only on the frame the left button goes down, so one click
            /// fires once here, in addition to whatever the game's own Update did that frame.
            /// </summary>
            [HarmonyPostfix]
            static void MakeRevolverAlwaysReady(Revolver __instance)
            {
                if (Input.GetMouseButtonDown(0) && (C_Instafire_Revolver.Value || P_Crazy.Value || P_CrazyExplosions.Value))
                {
                    // Access the private Shoot method
                    MethodInfo shootMethod = __instance.GetType().GetMethod("Shoot", BindingFlags.Instance | BindingFlags.NonPublic);
                    // Looks up a non-public instance method named Shoot and calls it with the
                    // single argument 1; the call only works while the class has such a method
                    // that accepts this argument.
                    shootMethod.Invoke(__instance, new object[] { 1 });
                }
            }
        }

        [HarmonyPatch(typeof(RevolverBeam), "Start")]
        class ChangeRevolverAttributes
        {
            /// <summary>
            /// Runs once per beam, after its Start.
            /// </summary>
            [HarmonyPostfix]
            static void RevolverAttributesOveride (ref bool ___canHitProjectiles, ref float ___bulletForce, ref float ___damage, ref bool ___strongAlt, RevolverBeam __instance)
            {
                // Only plain revolver beams are changed, and other beam types keep their values.
                // The multiplier is applied once to each beam when it starts, so a beam damage of
                // 1 with a multiplier of 1.5 becomes 1.5.
                if (__instance.beamType == BeamType.Revolver)
                {
                    ___canHitProjectiles = true;
                    
                    //Bullet Force
                    ___bulletForce = C_RevolverBulletForce.Value;

                    // The beam's own damage is scaled by the revolver damage multiplier.
                    ___damage *= C_RevolverDamageMultiplier.Value;
                }
            }
        }

        [HarmonyPatch(typeof(RevolverBeam), "HitSomething")]
        class ExplodeOnHit
        {
            /// <summary>
            /// Runs after a beam's hit handling and adds one explosion at the recorded hit point;
            /// ___hit is the beam's stored hit struct, taken by reference.
            /// </summary>
            [HarmonyPostfix]
            static void RevolverExplosionOveride(RevolverBeam __instance, ref RaycastHit ___hit)
            {
                // P_CrazyExplosions forces the explosion even when the revolver toggle is off.
                if (__instance.beamType == BeamType.Revolver && (C_RevolverExplodes.Value || P_CrazyExplosions.Value))
                {
                    // Each hit makes a fresh copy of the shared prefab, so the settings below
                    // apply only to this instance.
                    GameObject modExpInstance = UnityEngine.Object.Instantiate(explosion, ___hit.point, Quaternion.identity);

                    // Only the first Explosion found in the copy's hierarchy is configured.
                    Explosion exp = modExpInstance.GetComponentInChildren<Explosion>();

                    //setting the damage:
                    if (C_RevolverExplosionDamage.Value == 0)
                    {
                        // With the override at 0, damage comes from a base of 1 times the revolver
                        // multiplier, rounded: a multiplier of 2.4 gives 2 and 0.4 gives 0.
                        // Mathf.RoundToInt rounds halves to the even integer, so 2.5 gives 2.
                        exp.damage = Mathf.RoundToInt(1f * C_RevolverDamageMultiplier.Value);
                    }
                    else
                    {
                        // Any nonzero override is rounded the same way, so the default of 10000
                        // stays 10000.
                        exp.damage = Mathf.RoundToInt(C_RevolverExplosionDamage.Value);
                    }
                    
                    //setting the size, friendly fire, and speed
                    exp.maxSize = C_RevolverExplosionSize.Value;
                    exp.friendlyFire = C_RevExplosionFriendlyFire.Value;
                    // These three flags are fixed by the code rather than by config: the explosion
                    // always deals damage, is not treated as a rocket explosion, and is marked
                    // electric.
                    exp.harmless = false;
                    exp.rocketExplosion = false;
                    exp.unblockable = C_RevExplosionUnblockable.Value;
                    exp.electric = true;
                    exp.speed = C_RevExplosionSpeed.Value;
                    
                }
            }
        }

        //- Rocket Launcher: Change GameObject Rocket thing and the launcher thing
        [HarmonyPatch(typeof(RocketLauncher), "Start")]
        class SetLauncherCooldown
        {
            [HarmonyPostfix]
            static void RocketLauncherOveride(ref float ___rateOfFire)
            {
                // Replaces the launcher's rate with the config value once, when the launcher
                // starts.
                ___rateOfFire = C_RocketLauncherRateOfFire.Value;
            }
        }

        [HarmonyPatch(typeof(Grenade), "Start")]
        public class GrenadeEdit
        
        {
            /// <summary>
            /// Grenade's Start runs for both grenades and rockets, and only objects whose rocket
            /// field is true are changed.
            /// </summary>
            [HarmonyPostfix]
            static void RocketDamageOveride(ref float ___totalDamageMultiplier, ref bool ___rocket, Grenade __instance, ref float ___rocketSpeed, ref GameObject ___explosion)
            {
                if (___rocket)
                {
                    // The config value replaces the existing multiplier rather than scaling it, so
                    // whatever multiplier the rocket had after Start is overwritten.
                    ___totalDamageMultiplier = C_RocketDamageMultiplier.Value;

                    ___rocketSpeed = C_RocketSpeed.Value;                  
                }                               
               
                
            }
        }

        //- Blue Fist Stuff:
        [HarmonyPatch(typeof(Punch), "Start")]
        class SetPunchAttributes
        {
            /// <summary>
            /// Applies to every Punch after its Start. Damage is a fixed base of 1 and force a
            /// fixed base of 25, each times its multiplier, so the defaults of 1 give 1 and 25;
            /// cooldownCost takes the config value directly.
            /// </summary>
            [HarmonyPostfix]
            static void PunchDamageOveride(ref float ___damage, ref float ___cooldownCost, ref float ___force)
            {
                ___damage = 1f * C_BlueFistDamageMultiplier.Value;
                ___force = 25f * C_BlueFistForceMultiplier.Value;
                ___cooldownCost = C_BlueFistCooldown.Value;

            }
        }

        //- Shotgun Stuff:
        [HarmonyPatch(typeof(Projectile), "Start")]
        class SetShotgunBulletAttributes
        {
            [HarmonyPostfix]
            static void PelletDamageOveride(ref float ___damage, ref float ___speed, ref bool ___explosive, Projectile __instance, ref GameObject ___explosionEffect)
            {
                // Only projectiles flagged playerBullet are changed, and each of them gets the
                // shotgun damage and speed, whichever weapon fired it.
                if (__instance.playerBullet)
                {
                    //DAMAGE & SPEED
                    ___damage = C_ShotgunDamage.Value;
                    ___speed = C_ShotgunBulletSpeed.Value;

                    //Explosions:
                    if (C_EnableShotgunPelletExplosions.Value || P_CrazyExplosions.Value)
                    {
                        
                        // Marks the projectile as explosive and not big, then points it at the
                        // shared copy instead of its own explosion effect.
                        ___explosive = true;
                        __instance.bigExplosion = false;
                        // The Explosion edits are made to the pellets' own copy, so the shared
                        // prefab, and the revolver explosions made from it, stay unchanged. The
                        // copy sits under an inactive holder, hence includeInactive.
                        ___explosionEffect = shotExplosion;
                        Explosion exp = ___explosionEffect.GetComponentInChildren<Explosion>(true);
                        // The settings below are written to the shared copy on every player
                        // projectile's Start, so the most recent config values apply to all
                        // pellets.
                        exp.lowQuality = true;

                        
                        if (C_ShotExplosionsUsesBaseDamage.Value)
                        {
                            // Rounds the pellet damage assigned above: the default of 1 gives 1,
                            // while 0.4 would give 0.
                            exp.damage = Mathf.RoundToInt(___damage);
                        }
                         else
                        {
                            // The int override is used as it is, so its default of 0 is written as
                            // 0 damage.
                            exp.damage = C_ShotExplosionDamageOveride.Value;
                        }
                        exp.friendlyFire = C_ShotExplosionFriendlyFire.Value;
                        exp.harmless = false;
                        exp.maxSize = C_ShotExplosionSize.Value;
                        exp.speed = C_ShotExplosionSpeed.Value;
                        exp.unblockable = C_ShotUnblockable.Value;

                        // Searches every Explosion in the copy, inactive ones included, and
                        // deactivates the game object with that exact name; once it is off it
                        // stays off, because the copy is shared and never replaced.
                        Explosion[] Explosions = ___explosionEffect.GetComponentsInChildren<Explosion>(true);
                        foreach (Explosion exp_inside in Explosions)
                        {
                            if (exp_inside.gameObject.name == "Sphere_8 (1)")
                            {
                                exp_inside.gameObject.SetActive(false);
                            }
                        }
                    }
                }
            }
        }



        //- Chainsaw Edit
        [HarmonyPatch(typeof(Chainsaw), "Start")]
        class EditShotgunChainsawStats
        {
            /// <summary>
            /// Sets every chainsaw's damage to a fixed 100 after its Start, with no config entry
            /// controlling it.
            /// </summary>
            [HarmonyPostfix]
            static void ChainsawEdit(Chainsaw __instance, ref float ___damage, ref float ___playerHitTimer)  
            {
                ___damage = 100f;
            }
        }

        //- Shotgun Edit
        [HarmonyPatch(typeof(Shotgun), "Update")]
        class RemoveShotgunCooldown
        {
            /// <summary>
            /// Runs after the shotgun's Update and fires on the click frame when instafire or
            /// either preset is on, as the revolver patch does.
            /// </summary>
            [HarmonyPostfix]
            static void ShotgunShotOveride(Shotgun __instance)
            {
                if (Input.GetMouseButtonDown(0) && (C_ShotgunInstafire.Value || P_Crazy.Value || P_CrazyExplosions.Value))
                {
                    // Access the private Shoot method
                    MethodInfo shootMethod = __instance.GetType().GetMethod("Shoot", BindingFlags.Instance | BindingFlags.NonPublic);
                    // This is the same reflection call as in the revolver patch but with no
                    // arguments, so it needs a parameterless non-public Shoot.
                    shootMethod.Invoke(__instance, new object[] { });
                }
            }
        }

        //- Nail and Nailgun Stuff:

        [HarmonyPatch(typeof(Nail), "Start")]
        class EditNailProperties
        {
            [HarmonyPostfix]
            static void NailPropertyOveride(Nail __instance, ref float ___damage)
            {
                // Nail's Start runs for both nails and sawblades, and the sawblade flag picks
                // which damage entry applies.
                if (__instance.sawblade == false)
                {
                    ___damage = C_NailDamage.Value;
                }
                else 
                {
                    ___damage = C_SawDamage.Value;
                }
            }
        }

        [HarmonyPatch(typeof(Nailgun), "Start")]
        class EditNailgunProperties
        {
            [HarmonyPostfix]
            static void NailgunPropertyOveride(Nailgun __instance, ref float ___fireRate, ref float ___spread)
            {
                // altVersion instances take the Sawblade Launcher entries and all others take the
                // Nailgun entries; both are written once, after Start.
                if (__instance.altVersion == false)
                {
                    ___fireRate = C_NailgunFirerate.Value;
                    ___spread = C_NailgunSpread.Value;
                }
                else
                {
                    ___fireRate = C_SawbladeFirerate.Value;
                    ___spread = C_SawbladeSpread.Value;
                }
            }
        }

        /// <summary>
        /// A postfix on MaxCharges that overwrites the two fields with fixed values each time it
        /// runs, regardless of the config.
        /// </summary>
        [HarmonyPatch(typeof(WeaponCharges), "MaxCharges")]
        class EditWeaponAmmoProperties
        {
            [HarmonyPostfix]
            static void NailgunAmmoOveride(ref float ___naiAmmo, ref float ___naiSaws)
            {
                ___naiAmmo = 200f;
                ___naiSaws = 100f;
            }
        }
    }
}
