/*
 * Flies a soul shot along its own left direction each frame. When it touches a Boss-tagged
 * collider, it spawns the hit effect, deals damageToBoss to the Boss, and destroys itself.
 */
using UnityEngine;

public class SoulProjectile : MonoBehaviour
{
    public GameObject soulHit;
    public float soulSpeed;
    public int damageToBoss = 12;
    /// <summary>
    /// PlayerController reads this cost before spawning a shot and removes it from the soul count.
    /// </summary>
    public int soulCost = 4;

    void Start()
    {

    }

    public int getSoulCost()
    {
        return soulCost;
    }

    // Update is called once per frame
    void Update()
    {
        // Translate moves in local space by default, so "left" follows the rotation the shot was
        // spawned with.
        transform.Translate(Vector2.left * soulSpeed * Time.deltaTime);
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.CompareTag("Boss"))
        {
            Instantiate(soulHit, transform.position, Quaternion.identity);
            // FindObjectOfType damages the first Boss found in the scene, not the collider that
            // was hit.
            FindObjectOfType<Boss>().damageBossWithSoul(damageToBoss);
            Destroy(gameObject);
        }
    }


}
