/*
 * Drives a virtual mouse device from the gamepad's left stick and A button, and mirrors its
 * position onto a UI cursor on the canvas. OnEnable creates or re-adds the device, pairs it with
 * the PlayerInput user, and hooks UpdateMotion to input system updates and OnControlsChanged to
 * scheme changes. OnDisable removes the device and both hooks. When the scheme flips between
 * Gamepad and Keyboard&Mouse, the visible cursor switches and its position carries across.
 */
using UnityEngine.InputSystem.LowLevel;
using UnityEngine.InputSystem.Controls;
using UnityEngine.InputSystem.Layouts;
using UnityEngine.InputSystem.Users;
using UnityEngine.InputSystem;
using UnityEngine;

public class GamepadCursor : MonoBehaviour
{
    [SerializeField]private float cursorSpeed = 1000f;
    [SerializeField]private float padding = 50f;

    [SerializeField]private PlayerInput playerInput;
    [SerializeField]private RectTransform cursorTransform;
    [SerializeField]private Canvas canvas;
    [SerializeField]private RectTransform canvasRectTransform;
    [SerializeField]private Camera mainCamera;

    /// <summary>
    /// Last A button state written into the virtual mouse, so the button is written only when it
    /// changes.
    /// </summary>
    private bool previousMouseState;
    private Mouse virtualMouse;
    private Mouse currentMouse;

    private const string gamepadScheme = "Gamepad";
    private const string mouseScheme = "Keyboard&Mouse";
    private string previousControlScheme = "";

    void Start()
    {
        
    }

    private void OnEnable()
    {
        mainCamera = Camera.main;
        currentMouse = Mouse.current;
        // The device reference survives OnDisable, so a later enable re-adds the same device
        // instead of creating another.
        if (virtualMouse == null)
        {
            virtualMouse = (Mouse)InputSystem.AddDevice("VirtualMouse");
        }
        else if(!virtualMouse.added)
        {
            InputSystem.AddDevice(virtualMouse);
        }

        InputUser.PerformPairingWithDevice(virtualMouse, playerInput.user);
        
        if(cursorTransform != null)
        {
            Vector2 position = cursorTransform.anchoredPosition;
            InputState.Change(virtualMouse.position, position);
        }
        // Both subscriptions are removed in OnDisable, so re-enabling does not stack handlers.
        InputSystem.onAfterUpdate += UpdateMotion;
        playerInput.onControlsChanged += OnControlsChanged;
    }

    private void OnDisable()
    {
        if(virtualMouse != null && virtualMouse.added)
        {
            InputSystem.RemoveDevice(virtualMouse);
        }
        InputSystem.onAfterUpdate -= UpdateMotion;
        playerInput.onControlsChanged -= OnControlsChanged;
    }

    private void UpdateMotion()
    {
        if(virtualMouse == null || Gamepad.current == null)
        {
            return;
        }
        Vector2 deltaValue = Gamepad.current.leftStick.ReadValue();
        // Unscaled time keeps the cursor moving while Time.timeScale is 0. Example: stick (1, 0),
        // speed 1000 and a 0.016 s frame move it 16 pixels right.
        deltaValue *= cursorSpeed * Time.unscaledDeltaTime;

        Vector2 currentPosition = virtualMouse.position.ReadValue();
        Vector2 newPosition = currentPosition + deltaValue;

        // Keeps the cursor padding pixels from each screen edge; on a 1920-wide screen with
        // padding 50, x stays between 50 and 1870.
        newPosition.x = Mathf.Clamp(newPosition.x, padding, Screen.width - padding);
        newPosition.y = Mathf.Clamp(newPosition.y, padding, Screen.height - padding);

        InputState.Change(virtualMouse.position, newPosition);
        InputState.Change(virtualMouse.delta, deltaValue);

        bool aButtonIsPressed = Gamepad.current.aButton.isPressed;
        if(previousMouseState != aButtonIsPressed)
        {
            // The state is copied from the device so the position and delta written above are kept
            // when the button changes.
            virtualMouse.CopyState<MouseState>(out var mouseState);
            mouseState.WithButton(MouseButton.Left, aButtonIsPressed);
            InputState.Change(virtualMouse, mouseState);
            previousMouseState = aButtonIsPressed;
        }

        AnchorCursor(newPosition);
    }

    private void AnchorCursor(Vector2 position)
    {
        Vector2 anchoredPosition;
        // Overlay canvases need a null camera for this conversion; other render modes use
        // mainCamera.
        RectTransformUtility.ScreenPointToLocalPointInRectangle(canvasRectTransform, position, canvas.renderMode == RenderMode.ScreenSpaceOverlay ? null : mainCamera, out anchoredPosition);
        cursorTransform.anchoredPosition = anchoredPosition;
    }

    private void OnControlsChanged(PlayerInput input)
    {
        // previousControlScheme, empty at first, makes each branch run once per actual switch
        // instead of on every notification.
        if(playerInput.currentControlScheme == mouseScheme && previousControlScheme != mouseScheme)
        {
            cursorTransform.gameObject.SetActive(false);
            Cursor.visible = true;
            // The hardware cursor jumps to where the virtual one was; the gamepad branch below
            // does the reverse.
            currentMouse.WarpCursorPosition(virtualMouse.position.ReadValue());
            previousControlScheme = mouseScheme;
        }
        else if(playerInput.currentControlScheme == gamepadScheme && previousControlScheme != gamepadScheme)
        {
            cursorTransform.gameObject.SetActive(true);
            Cursor.visible = false;
            InputState.Change(virtualMouse.position, currentMouse.position.ReadValue());
            AnchorCursor(currentMouse.position.ReadValue());
            previousControlScheme = gamepadScheme;
        }
    }
}
