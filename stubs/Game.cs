// Stand-in for the game's own classes that the plugin patches: each holds the fields that the
// patches name and sets plain values of the game's own in the methods the host calls. No game
// rules, cooldowns or physics.
using UnityEngine;

public enum BeamType
{
    Revolver,
    Railgun
}

public class NewMovement : MonoBehaviour
{
    public float walkSpeed;
    public float jumpPower;
    public float airAcceleration;
    public float wallJumpPower;
    public int rocketRides;
    public float stamina;
    public float hardDamage;

    public void Start()
    {
        walkSpeed = 750f;
        jumpPower = 90f;
        airAcceleration = 6000f;
        wallJumpPower = 150f;
        stamina = 300f;
    }

    public void Update()
    {
    }

    public void FullStamina()
    {
        stamina = 300f;
    }

    public void ResetHardDamage()
    {
        hardDamage = 0f;
    }
}

public class Revolver : MonoBehaviour
{
    public int shotsFired;

    /// <summary>
    /// The body is empty here, so a shot can only come from a patch reaching the private Shoot. The
    /// game's own Update reads input and fires by itself.
    /// </summary>
    public void Update()
    {
    }

    private void Shoot(int shotType)
    {
        shotsFired++;
    }
}

public class Shotgun : MonoBehaviour
{
    public int shotsFired;

    public void Update()
    {
    }

    private void Shoot()
    {
        shotsFired++;
    }
}

public class RevolverBeam : MonoBehaviour
{
    public BeamType beamType;
    public bool canHitProjectiles;
    public float bulletForce;
    public float damage;
    public bool strongAlt;
    public RaycastHit hit;

    public void Start()
    {
        canHitProjectiles = false;
        bulletForce = 5000f;
        damage = 1f;
    }

    /// <summary>
    /// The body is empty here, so any explosion after a hit comes from a patch; in the game this
    /// method handles what the beam struck.
    /// </summary>
    public void HitSomething()
    {
    }
}

public class Explosion : MonoBehaviour
{
    public int damage;
    public float maxSize;
    public float speed;
    public bool friendlyFire;
    public bool harmless;
    public bool rocketExplosion;
    public bool unblockable;
    public bool electric;
    public bool lowQuality;
}

public class RocketLauncher : MonoBehaviour
{
    public float rateOfFire;

    public void Start()
    {
        rateOfFire = 1f;
    }
}

public class Grenade : MonoBehaviour
{
    public bool rocket;
    public float totalDamageMultiplier;
    public float rocketSpeed;
    public GameObject explosion;

    public void Start()
    {
        totalDamageMultiplier = 1f;
        rocketSpeed = 100f;
    }
}

public class Punch : MonoBehaviour
{
    public float damage;
    public float cooldownCost;
    public float force;

    public void Start()
    {
        damage = 1f;
        cooldownCost = 2f;
        force = 25f;
    }
}

public class Projectile : MonoBehaviour
{
    public bool playerBullet;
    public float damage;
    public float speed;
    public bool explosive;
    public bool bigExplosion;
    public GameObject explosionEffect;

    public void Start()
    {
        damage = 1f;
        speed = 66f;
    }
}

public class Chainsaw : MonoBehaviour
{
    public float damage;
    public float playerHitTimer;

    public void Start()
    {
        damage = 1f;
    }
}

public class Nail : MonoBehaviour
{
    public bool sawblade;
    public float damage;

    public void Start()
    {
        damage = 1f;
    }
}

public class Nailgun : MonoBehaviour
{
    public bool altVersion;
    public float fireRate;
    public float spread;

    public void Start()
    {
        fireRate = 4f;
        spread = 20f;
    }
}

public class WeaponCharges : MonoBehaviour
{
    public float naiAmmo;
    public float naiSaws;

    public void MaxCharges()
    {
        naiAmmo = 100f;
        naiSaws = 10f;
    }
}
