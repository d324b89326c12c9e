using UnityEngine;
using UnityEngine.UI;

public class SoundManager : MonoBehaviour
{
    private AudioClip SFX;
    public AudioClip powerUpSFX;
    private AudioSource audioSource;

    // Start is called before the first frame update
    void Start()
    {
        audioSource = GetComponent<AudioSource>();
    }

    // Update is called once per frame
    void Update()
    {
        // Refreshes the clip every frame so playGunSFX always uses the selected gun's sound. The
        // child order under WeaponSwitching must match its index.
        int curWeaponNum = FindObjectOfType<WeaponSwitching>().getSelectedWeapon();

        SFX = FindObjectOfType<WeaponSwitching>().gameObject.transform.GetChild(curWeaponNum).GetComponent<Weapon>().getGunSFX();

    }

    public void playGunSFX()
    {
        audioSource.PlayOneShot(SFX);
    }

    public void playGunPowerUp()
    {
        audioSource.PlayOneShot(powerUpSFX);
    }
}
