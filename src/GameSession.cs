using UnityEngine;

public class GameSession : MonoBehaviour
{
    // Static, so the souls of one scene are still there in the next one.
    private static int souls;

    // Get the soul count
    public int getSoul()
    {
        return souls;
    }

    public void addSouls(int amount)
    {
        souls += amount;
    }

    public void removeSouls(int amount)
    {
        souls -= amount;
    }
}
