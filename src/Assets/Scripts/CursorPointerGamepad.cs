/*
 * Swaps the sprite of this object's Image when the gamepad A button is pressed or released, and
 * does nothing while no gamepad is connected. The Image is fetched once in Start.
 */
using UnityEngine.UI;
using UnityEngine.InputSystem;
using UnityEngine;

public class CursorPointerGamepad : MonoBehaviour
{
    public Sprite cursor_Normal;
    public Sprite cursor_Click;

    Image m_Image;

    void Start()
    {
      m_Image = GetComponent<Image>();  
    }

    void Update()
    {
        if(Gamepad.current != null)
        {
            if(Gamepad.current.aButton.wasPressedThisFrame)
            {
                m_Image.sprite = cursor_Click;
            }
            else if(Gamepad.current.aButton.wasReleasedThisFrame)
            {
                m_Image.sprite = cursor_Normal;
            }
        }
    }
}
