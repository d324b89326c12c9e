/*
 * A gun held by the player. Awake fills ammo to ammoCapacity, writes it to the AmmoText label, and
 * sets the sprite. Update rewrites the label every frame. When the cooldown has expired and ammo
 * remains, a left click shakes the camera, spends one round, and spawns the projectile at
 * shotPoint with the gun's rotation. It then resets the cooldown and plays the current gun sound
 * through SoundManager. The getters expose the gun's stats and sound to other components.
 */
using TMPro;
using UnityEngine;

public class Weapon : MonoBehaviour
{

    [Header("Gun Settings")]
    public string gunName;
    public int spawnCount = 1;
    public Sprite gunSprite;
    public Sprite bulletSprite;
    public float fireRate;
    public int damage;
    public int ammoCapacity;
    public float bulletSpeed;
    public float spreadDist;

    [Header("Shooting Settings")]
    public GameObject projectile;
    public GameObject soulProjectile;
    public Transform shotPoint;
    /// <summary>
    /// Seconds until the next shot is allowed. It is set to fireRate after firing.
    /// </summary>
    private float timeBtwShots;
    public float soulFireRate;

    [Header("Shooting Settings")]
    public AudioClip gunShotSFX;
    private AudioSource audioSource;

    /// <summary>
    /// Public, so other scripts and the Inspector can read or change the count directly.
    /// </summary>
    public int ammo;

    private void Awake()
    {
        ammo = ammoCapacity;
        // Requires an object tagged AmmoText that carries a TextMeshProUGUI component.
        GameObject.FindGameObjectWithTag("AmmoText").GetComponent<TextMeshProUGUI>().text = ammo.ToString();

        audioSource = GetComponent<AudioSource>();
        GetComponent<SpriteRenderer>().sprite = gunSprite;
    }

    // Update is called once per frame
    void Update()
    {
        // Only enabled weapons on active objects run Update, so the label shows the weapon
        // currently selected.
        GameObject.FindGameObjectWithTag("AmmoText").GetComponent<TextMeshProUGUI>().text = ammo.ToString();

        // The timer only counts down in the else branch. With ammo at 0 it keeps falling, and with
        // ammo left it stops at 0 or below until a click.
        if (timeBtwShots <= 0 && ammo > 0 )
        {
            if (Input.GetMouseButtonDown(0))
            {
                CinemachineShake.Instance.ShakeCamera(2.5f, .1f);
                ammo -= 1;
                GameObject.FindGameObjectWithTag("AmmoText").GetComponent<TextMeshProUGUI>().text = ammo.ToString();
                // Uses the gun's own rotation, so the shot leaves along the aim.
                Instantiate(projectile, shotPoint.position, transform.rotation);       
                timeBtwShots = fireRate;

                // SoundManager plays the clip it last read from the selected weapon.
                FindObjectOfType<SoundManager>().playGunSFX();
            }
        }
        else
        {
            timeBtwShots -= Time.deltaTime;
        }
    }

    // Get the bullet speed value
    public float getBulletSpeed()
    {
        return bulletSpeed;
    }

    // add ammo
    public void addAmmo()
    {
        // No cap at ammoCapacity: a 10-round gun holding 8 goes to 13.
        ammo += 5;
        GameObject.FindGameObjectWithTag("AmmoText").GetComponent<TextMeshProUGUI>().text = ammo.ToString();
    }

    public int getDamage()
    {
        return damage;
    }

    // get the how much ammo is left
    public int getAmmoNumber()
    {
        return ammo;
    }

    // get bullet spawn count
    public int getBulletSpawnCount()
    {
        return spawnCount;
    }

    public AudioClip getGunSFX()
    {
        return gunShotSFX; 
    }

}
