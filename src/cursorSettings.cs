using UnityEngine;

public class cursorSettings : MonoBehaviour
{
    public Texture2D cursorArrow;

    // Start is called before the first frame update
    void Start()
    {
        // Hotspot Vector2.zero makes the texture's top-left corner the click point.
        Cursor.SetCursor(cursorArrow, Vector2.zero, CursorMode.ForceSoftware);
    }
}
