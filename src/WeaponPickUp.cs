/*
 * A weapon lying in the world, with its Weapon component off so it neither fires nor updates the
 * ammo label. When the player touches it, a weapon whose name is not yet under the player's Aim
 * child is attached there. It is placed at the "Pistol" child's position and rotation, left
 * inactive, and its Weapon is enabled. If a weapon with that name is already held, the selected
 * weapon gets 5 ammo instead and the pickup is destroyed.
 */
using UnityEngine;

public class WeaponPickUp : MonoBehaviour
{
    private Vector2 staticPosition;
    public AudioSource audioSource;
    public AudioClip pickupSFX;


    private void Awake()
    {
        // Disabled here and enabled again once the weapon is picked up.
        GetComponent<Weapon>().enabled = false;
    }

    private void Update()
    {
        
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.CompareTag("Player"))
        {
            // Requires the player to have a direct child named "Aim".
            Transform aim = collision.gameObject.transform.Find("Aim");
            // Duplicates are detected by GameObject name only.
            if (aim.transform.Find(gameObject.name) == null)
            {
                audioSource.PlayOneShot(pickupSFX);
                // SetParent adds it as the last child, so it takes the highest weapon index.
                gameObject.transform.SetParent(aim); 
                // Inactive until selected. Switching weapons activates it by its index.
                gameObject.SetActive(false);
                // Requires a child named "Pistol" under Aim.
                gameObject.transform.rotation = aim.transform.Find("Pistol").transform.rotation;
                gameObject.transform.position = aim.transform.Find("Pistol").transform.position;
                GetComponent<Weapon>().enabled = true;

            }
            else
            {
                int curWeaponNum = FindObjectOfType<WeaponSwitching>().getSelectedWeapon();
                GameObject curWeapon = FindObjectOfType<WeaponSwitching>().gameObject.transform.GetChild(curWeaponNum).gameObject;
                // The ammo goes to the currently selected weapon, not to the weapon that matches
                // this pickup.
                curWeapon.GetComponent<Weapon>().addAmmo();
                Destroy(gameObject);
            }
        
        }
    }
}
