using UnityEngine;

public class Bullet : MonoBehaviour
{
    private float bulletSpeed;

    void Start()
    {
        // Takes its speed from the selected gun.
        int curWeaponNum = FindObjectOfType<WeaponSwitching>().getSelectedWeapon();
        bulletSpeed = FindObjectOfType<WeaponSwitching>().gameObject.transform.GetChild(curWeaponNum).GetComponent<Weapon>().getBulletSpeed();
    }

    void Update()
    {
        // Moves along its own local left axis, like the soul projectile.
        transform.Translate(Vector2.left * bulletSpeed * Time.deltaTime);
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        // Enemies have no script of their own, so the bullet removes the one it hits.
        if (collision.CompareTag("Enemy"))
        {
            Destroy(collision.gameObject);
            Destroy(gameObject);
        }
    }
}
