// Plays the host's part: BepInEx creates the plugin on a GameObject, whose Awake binds the
// settings and applies the patches; then the game runs one frame of each object the plugin
// patches. Every value printed is read back from the objects after the engine's calls.
using System;
using System.Linq;
using UnityEngine;
using WeaponStatEditor;

// Drives the plugin without the game. Each step spawns a stub object, sets the fields a patch
// branches on, calls Start, Update or another engine method by hand, and prints the fields
// afterwards. The printed numbers follow the plugin's settings file, so editing that file changes
// the output. Two things carry over from step to step: the plugin's static explosion prefab, and
// the stub's scene list, which Instantiate fills and FindObjectsOfType reads.
new GameObject("BepInEx_Manager").AddComponent<WeaponPropertyEditor>();

NewMovement player = Spawn<NewMovement>("Player");
player.Start();
Console.WriteLine($"Player spawn: walk speed {player.walkSpeed}, jump power {player.jumpPower}, air acceleration {player.airAcceleration}, wall-jump power {player.wallJumpPower}");
player.stamina = 0f;
player.hardDamage = 40f;
player.rocketRides = 3;
player.Update();
Console.WriteLine($"Player frame: stamina {player.stamina}, hard damage {player.hardDamage}, rocket rides {player.rocketRides}");

Revolver revolver = Spawn<Revolver>("Revolver");
Shotgun shotgun = Spawn<Shotgun>("Shotgun");
// Button 0 counts as pressed only while it equals buttonDownThisFrame, so both weapons see a
// single click frame. Setting it back to -1 afterwards keeps any later GetMouseButtonDown from
// reporting a click.
Input.buttonDownThisFrame = 0;
revolver.Update();
shotgun.Update();
Input.buttonDownThisFrame = -1;
Console.WriteLine($"Click: revolver shots {revolver.shotsFired}, shotgun shots {shotgun.shotsFired}");

RevolverBeam beam = Spawn<RevolverBeam>("Revolver Beam");
// The type is set before Start because only Revolver beams take the revolver settings; a Railgun
// beam keeps the stub's values.
beam.beamType = BeamType.Revolver;
beam.Start();
Console.WriteLine($"Revolver beam: can hit projectiles {beam.canHitProjectiles}, bullet force {beam.bulletForce}, damage {beam.damage}");
beam.hit.point = new Vector3(10f, 0f, 5f);
beam.HitSomething();
// Objects made with new GameObject never enter the stub's scene list, and nothing before this line
// instantiates anything. So the first Explosion found is the one the hit made, or null when
// revolver explosions are off.
Explosion made = UnityEngine.Object.FindObjectsOfType<Explosion>().FirstOrDefault();
Console.WriteLine($"Revolver hit explosion: {(made == null ? "none" : Describe(made))}");

RocketLauncher launcher = Spawn<RocketLauncher>("Rocket Launcher");
launcher.Start();
Console.WriteLine($"Rocket launcher: rate of fire {launcher.rateOfFire}");
foreach (bool isRocket in new[] { true, false })
{
    Grenade grenade = Spawn<Grenade>(isRocket ? "Rocket" : "Grenade");
    // The rocket flag is set before Start: rockets take the launcher's settings, while plain
    // grenades keep the stub's 1 and 100.
    grenade.rocket = isRocket;
    grenade.Start();
    Console.WriteLine($"{grenade.gameObject.name}: damage multiplier {grenade.totalDamageMultiplier}, speed {grenade.rocketSpeed}");
}

Punch punch = Spawn<Punch>("Blue Fist");
punch.Start();
Console.WriteLine($"Blue fist: damage {punch.damage}, cooldown {punch.cooldownCost}, force {punch.force}");

foreach (bool isPlayers in new[] { true, false })
{
    Projectile bullet = Spawn<Projectile>(isPlayers ? "Player pellet" : "Enemy projectile");
    bullet.playerBullet = isPlayers;
    bullet.Start();
    // On impact the game spawns a copy of the bullet's explosion effect.
    GameObject effect = bullet.explosionEffect == null ? null : UnityEngine.Object.Instantiate(bullet.explosionEffect, default, Quaternion.identity);
    Console.WriteLine($"{bullet.gameObject.name}: damage {bullet.damage}, speed {bullet.speed}, explosive {bullet.explosive}, explosion {DescribeEffect(effect)}");
}
// The prefab is read after the hit and the pellets, so the output shows whether making those
// copies changed it.
Console.WriteLine($"Explosion prefab after the revolver hit and the pellets: {DescribeEffect(WeaponPropertyEditor.explosion)}");

Chainsaw chainsaw = Spawn<Chainsaw>("Chainsaw");
chainsaw.Start();
Console.WriteLine($"Chainsaw: damage {chainsaw.damage}");
foreach (bool isSaw in new[] { false, true })
{
    Nail nail = Spawn<Nail>(isSaw ? "Sawblade" : "Nail");
    nail.sawblade = isSaw;
    nail.Start();
    Nailgun nailgun = Spawn<Nailgun>(isSaw ? "Sawblade launcher" : "Nailgun");
    nailgun.altVersion = isSaw;
    nailgun.Start();
    Console.WriteLine($"{nail.gameObject.name}: damage {nail.damage}; {nailgun.gameObject.name}: fire rate {nailgun.fireRate}, spread {nailgun.spread}");
}

WeaponCharges charges = Spawn<WeaponCharges>("Weapon Charges");
charges.MaxCharges();
Console.WriteLine($"Weapon charges: nail ammo {charges.naiAmmo}, saws {charges.naiSaws}");

static T Spawn<T>(string name) where T : Component, new() => new GameObject(name).AddComponent<T>();

// GetComponentsInChildren skips inactive objects by default. A Sphere_8 (1) that is missing and
// one that is switched off therefore both print False.
static string DescribeEffect(GameObject effect) => effect == null ? "none" :
    $"{Describe(effect.GetComponentInChildren<Explosion>())}, Sphere_8 (1) active {effect.GetComponentsInChildren<Explosion>().Any(e => e.gameObject.name == "Sphere_8 (1)")}";

static string Describe(Explosion explosion) =>
    $"damage {explosion.damage}, size {explosion.maxSize}, speed {explosion.speed}, friendly fire {explosion.friendlyFire}, unblockable {explosion.unblockable}, electric {explosion.electric}";
