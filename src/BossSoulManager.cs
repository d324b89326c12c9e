/*
 * Shows the session's static soul total in soulText when the object starts and again on each
 * updateSoulText call.
 */
using TMPro;
using UnityEngine;

public class BossSoulManager : MonoBehaviour
{
    public TextMeshProUGUI soulText;

    void Start()
    {
        updateSoulText();
    }

    // Shows the session's soul count
    public void updateSoulText()
    {
        soulText.text = FindObjectOfType<GameSession>().getSoul().ToString();
    }
}
