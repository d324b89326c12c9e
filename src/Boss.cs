using UnityEngine;

public class Boss : MonoBehaviour
{
    public int health = 100;

    // Takes the damage of a soul shot; at zero or less the boss is gone.
    public void damageBossWithSoul(int damage)
    {
        health -= damage;
        if (health <= 0)
        {
            Destroy(gameObject);
        }
    }
}
