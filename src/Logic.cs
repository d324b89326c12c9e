using UnityEngine;

public class Logic : MonoBehaviour
{
    // Adds one soul to the session
    public void addSouls()
    {
        FindObjectOfType<GameSession>().addSouls(1);
    }
}
