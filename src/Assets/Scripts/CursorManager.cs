/*
 * Shows the click cursor texture while the left mouse button is held, restores the normal one on
 * release, and keeps this object alive across scene loads.
 */
using UnityEngine;

public class CursorManager : MonoBehaviour
{
    public Texture2D cursor_Normal;
    public Texture2D cursor_Click;

    void Start() 
    {
        DontDestroyOnLoad(gameObject);
    }
    void Update()
    {
        if(Input.GetMouseButton(0))
        {
            Cursor.SetCursor(cursor_Click, Vector2.zero, CursorMode.Auto);
        }
        else if(Input.GetMouseButtonUp(0))
        {
            Cursor.SetCursor(cursor_Normal, Vector2.zero, CursorMode.Auto);
        }
        
    }
}
