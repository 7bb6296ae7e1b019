// Stand-in for Unity's Input System package (UnityEngine.InputSystem, .Controls, .LowLevel, .Layouts, .Users; no
// real devices): devices with their controls (Gamepad, Mouse), InputSystem.AddDevice/RemoveDevice and onAfterUpdate
// (raised once a frame, after the input update and before Update), InputState.Change, InputUser pairing and
// PlayerInput's control scheme. The system mouse mirrors the core's UnityEngine.Input mouse. There is no gamepad
// until the console player connects one (Gamepad.Conectar); a press that the player makes (ButtonControl.Pulsar)
// takes effect at the start of the next frame: the button is down, and wasPressedThisFrame true, for that frame
// only, and it is up again (wasReleasedThisFrame) the frame after.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.InputSystem.Controls;
using UnityEngine.InputSystem.LowLevel;
using UnityEngine.InputSystem.Users;

namespace UnityEngine.InputSystem
{
    public abstract class InputControl
    {
        public string name { get; internal set; }
        public InputDevice device { get; internal set; }
        public override string ToString() => (device != null && device != this ? device.name + "/" : "") + name;
    }

    public abstract class InputControl<TValue> : InputControl where TValue : struct
    {
        public abstract TValue ReadValue();
        internal abstract void WriteValue(TValue value);
    }

    public abstract class InputDevice : InputControl
    {
        /// <summary>Whether the device is in the system (added and not removed).</summary>
        public bool added { get; internal set; }

        protected InputDevice() { device = this; }

        /// <summary>The device's whole state in its state struct (e.g. MouseState).</summary>
        public void CopyState<TState>(out TState state) where TState : struct, IInputStateTypeInfo
        {
            var s = ReadState();
            if (s is not TState typed)
                throw new ArgumentException("The state of " + name + " is not a " + typeof(TState).Name);
            state = typed;
        }

        internal virtual object ReadState() => null;
        internal virtual void WriteState(object state)
            => throw new ArgumentException("The state of " + name + " cannot be changed as a whole");

        internal virtual void MakeCurrent() { }
        internal virtual void OnRemoved() { }

        /// <summary>Called when a control of the device changed value (the device was used): as in Unity, the device
        /// updated last becomes the current one of its kind.</summary>
        internal void Used() { MakeCurrent(); InputSystem.DeviceUsed(this); }
    }

    public class Gamepad : InputDevice
    {
        public static Gamepad current { get; private set; }

        public ButtonControl buttonSouth { get; }
        /// <summary>The A button (Xbox name of buttonSouth).</summary>
        public ButtonControl aButton => buttonSouth;
        public StickControl leftStick { get; }

        public Gamepad()
        {
            name = "Gamepad";
            buttonSouth = new ButtonControl { name = "buttonSouth", device = this };
            leftStick = new StickControl { name = "leftStick", device = this };
        }

        /// <summary>The console player connects a gamepad (if none is connected): it becomes Gamepad.current.</summary>
        public static Gamepad Conectar() => current ?? InputSystem.AddDevice<Gamepad>();

        internal override void MakeCurrent() => current = this;
        internal override void OnRemoved() { if (current == this) current = null; }
    }

    public class Mouse : InputDevice
    {
        static Mouse s_Current;
        /// <summary>The mouse last added; there is always the system mouse from the start.</summary>
        public static Mouse current { get { InputSystem.Start(); return s_Current; } }

        public Vector2Control position { get; }
        public Vector2Control delta { get; }
        public ButtonControl leftButton { get; }
        public ButtonControl rightButton { get; }
        public ButtonControl middleButton { get; }

        internal bool isSystemMouse;

        public Mouse()
        {
            name = "Mouse";
            position = new Vector2Control { name = "position", device = this };
            delta = new Vector2Control { name = "delta", device = this };
            leftButton = new ButtonControl { name = "leftButton", device = this };
            rightButton = new ButtonControl { name = "rightButton", device = this };
            middleButton = new ButtonControl { name = "middleButton", device = this };
        }

        ButtonControl Button(MouseButton b) => b switch
        {
            MouseButton.Left => leftButton,
            MouseButton.Right => rightButton,
            _ => middleButton,
        };

        /// <summary>Moves the pointer there (for the system mouse: the core Input's mousePosition too).</summary>
        public void WarpCursorPosition(Vector2 position)
        {
            this.position.WriteValue(position);
            if (isSystemMouse) UnityEngine.Input.mousePosition = position;
        }

        internal override object ReadState()
        {
            var s = new MouseState { position = position.ReadValue(), delta = delta.ReadValue() };
            foreach (MouseButton b in Enum.GetValues(typeof(MouseButton)))
                s.WithButton(b, Button(b).isPressed);
            return s;
        }

        internal override void WriteState(object state)
        {
            if (state is not MouseState s) { base.WriteState(state); return; }
            position.WriteValue(s.position);
            delta.WriteValue(s.delta);
            foreach (MouseButton b in Enum.GetValues(typeof(MouseButton)))
                Button(b).WriteValue((s.buttons & (1 << (int)b)) != 0 ? 1f : 0f);
        }

        /// <summary>The system mouse follows the core's Input (the console player's clicks), once a frame.</summary>
        internal void MirrorCoreInput()
        {
            position.WriteValue(UnityEngine.Input.mousePosition);
            leftButton.WriteValue(UnityEngine.Input.GetMouseButton(0) ? 1f : 0f);
            rightButton.WriteValue(UnityEngine.Input.GetMouseButton(1) ? 1f : 0f);
            middleButton.WriteValue(UnityEngine.Input.GetMouseButton(2) ? 1f : 0f);
        }

        internal override void MakeCurrent() => s_Current = this;
        internal override void OnRemoved() { if (s_Current == this) s_Current = InputSystem.SystemMouse; }
    }

    public static class InputSystem
    {
        static bool s_Started;
        static readonly List<InputDevice> s_Devices = new List<InputDevice>();
        static List<Action> s_Queued = new List<Action>();
        static Action s_AfterUpdate;

        /// <summary>Raised once a frame after the input update (before the scripts' Update).</summary>
        public static event Action onAfterUpdate
        {
            add { Start(); s_AfterUpdate += value; }
            remove { s_AfterUpdate -= value; }
        }

        /// <summary>Adds a device of that layout ("Mouse", "VirtualMouse", "Gamepad"); it becomes the current one of its kind.</summary>
        public static InputDevice AddDevice(string layout)
        {
            InputDevice d = layout switch
            {
                "Mouse" or "VirtualMouse" => new Mouse(),
                "Gamepad" => new Gamepad(),
                _ => throw new ArgumentException("Cannot find layout '" + layout + "'", nameof(layout)),
            };
            d.name = layout;
            AddDevice(d);
            return d;
        }

        public static TDevice AddDevice<TDevice>(string name = null) where TDevice : InputDevice, new()
        {
            var d = new TDevice();
            if (name != null) d.name = name;
            AddDevice(d);
            return d;
        }

        /// <summary>Adds again a device that was removed.</summary>
        public static void AddDevice(InputDevice device)
        {
            if (device == null) throw new ArgumentNullException(nameof(device));
            Start();
            if (device.added) return;
            device.added = true;
            s_Devices.Add(device);
            device.MakeCurrent();
        }

        public static void RemoveDevice(InputDevice device)
        {
            if (device == null || !device.added) return;
            device.added = false;
            s_Devices.Remove(device);
            device.OnRemoved();
            InputUser.Unpair(device);
        }

        /// <summary>Creates the system mouse and hooks the input update into the frame (again after EngineLoop.Reset).</summary>
        internal static void Start()
        {
            EngineLoop.BeforeUpdate -= Update;
            EngineLoop.BeforeUpdate += Update;
            if (s_Started) return;
            s_Started = true;
            var mouse = new Mouse { isSystemMouse = true };
            AddDevice(mouse);
        }

        /// <summary>Runs at the start of the next frame's input update.</summary>
        internal static void Queue(Action change)
        {
            Start();
            s_Queued.Add(change);
        }

        /// <summary>The input update, at the start of each frame: queued changes, the system mouse, then onAfterUpdate.</summary>
        static void Update()
        {
            var queued = s_Queued;
            s_Queued = new List<Action>();
            foreach (var change in queued) change();
            SystemMouse?.MirrorCoreInput();
            if (Enum.GetValues(typeof(KeyCode)).Cast<KeyCode>().Any(UnityEngine.Input.GetKeyDown))
                DeviceUsed(SystemMouse);
            Safe(s_AfterUpdate);
        }

        internal static Mouse SystemMouse => s_Devices.OfType<Mouse>().FirstOrDefault(m => m.isSystemMouse);

        internal static event Action<InputDevice> deviceUsed;
        internal static void DeviceUsed(InputDevice device) { if (device != null) Safe(deviceUsed, device); }

        /// <summary>Each listener in turn; as Unity's input system does, an exception is logged and the input goes on.</summary>
        static void Safe(Delegate listeners, params object[] args)
        {
            foreach (var d in listeners?.GetInvocationList() ?? Array.Empty<Delegate>())
                try { d.DynamicInvoke(args); }
                catch (System.Reflection.TargetInvocationException e) { EngineLoop.LogException(e.InnerException ?? e); }
        }

        /// <summary>Forgets every device, queued press and listener (with EngineLoop.Reset: the tests start from nothing).</summary>
        internal static void Reset()
        {
            foreach (var d in s_Devices.ToList()) RemoveDevice(d);
            s_Queued.Clear();
            s_AfterUpdate = null;
            deviceUsed = null;
            s_Started = false;
            InputUser.ResetAll();
        }
    }

    /// <summary>The player's input component: its user, the control scheme in use and the event when it changes.</summary>
    public class PlayerInput : MonoBehaviour
    {
        // The project's two control schemes (Unity's default input actions).
        const string KeyboardMouseScheme = "Keyboard&Mouse";
        const string GamepadScheme = "Gamepad";

        [NonSerialized] InputUser m_User;
        [SerializeField] string m_CurrentControlScheme = KeyboardMouseScheme;

        public InputUser user
        {
            get
            {
                if (!m_User.valid) m_User = InputUser.CreateUser();
                return m_User;
            }
        }

        public string currentControlScheme => m_CurrentControlScheme;

        /// <summary>Raised when the player switches to a device of the other control scheme.</summary>
        public event Action<PlayerInput> onControlsChanged;

        void OnEnable()
        {
            InputSystem.Start();
            InputSystem.deviceUsed += OnDeviceUsed;
        }

        void OnDisable() => InputSystem.deviceUsed -= OnDeviceUsed;

        void OnDeviceUsed(InputDevice device)
        {
            if (InputUser.IsPaired(user, device)) return;
            var scheme = device is Gamepad ? GamepadScheme : KeyboardMouseScheme;
            if (scheme == m_CurrentControlScheme) return;
            m_CurrentControlScheme = scheme;
            onControlsChanged?.Invoke(this);
        }
    }
}

namespace UnityEngine.InputSystem.Controls
{
    public class ButtonControl : InputControl<float>
    {
        bool m_Pressed;
        int m_PressFrame = -1, m_ReleaseFrame = -1;

        public bool isPressed => m_Pressed;
        public bool wasPressedThisFrame => m_PressFrame == Time.frameCount;
        public bool wasReleasedThisFrame => m_ReleaseFrame == Time.frameCount;
        public override float ReadValue() => m_Pressed ? 1f : 0f;

        internal override void WriteValue(float value)
        {
            bool pressed = value >= 0.5f;
            if (pressed == m_Pressed) return;
            m_Pressed = pressed;
            if (pressed) m_PressFrame = Time.frameCount; else m_ReleaseFrame = Time.frameCount;
            device?.Used();
        }

        /// <summary>The console player presses the button for one frame: down during the next frame, up the frame after.</summary>
        public void Pulsar()
        {
            InputSystem.Queue(() =>
            {
                WriteValue(1f);
                InputSystem.Queue(() => WriteValue(0f));
            });
        }
    }

    public class Vector2Control : InputControl<Vector2>
    {
        Vector2 m_Value;
        public override Vector2 ReadValue() => m_Value;

        internal override void WriteValue(Vector2 value)
        {
            if (value.x == m_Value.x && value.y == m_Value.y) return;
            m_Value = value;
            device?.Used();
        }
    }

    public class StickControl : Vector2Control { }
}

namespace UnityEngine.InputSystem.LowLevel
{
    /// <summary>A device state struct (e.g. MouseState).</summary>
    public interface IInputStateTypeInfo { }

    public enum MouseButton { Left, Right, Middle }

    public struct MouseState : IInputStateTypeInfo
    {
        public Vector2 position;
        public Vector2 delta;
        public ushort buttons;

        public MouseState WithButton(MouseButton button, bool state = true)
        {
            int bit = 1 << (int)button;
            if (state) buttons |= (ushort)bit; else buttons &= (ushort)~bit;
            return this;
        }
    }

    public static class InputState
    {
        /// <summary>Sets a control's value at once (e.g. a mouse position, a gamepad stick).</summary>
        public static void Change<TValue>(InputControl<TValue> control, TValue value) where TValue : struct
            => control.WriteValue(value);

        /// <summary>Sets a device's whole state at once (e.g. a MouseState).</summary>
        public static void Change<TState>(InputDevice device, TState state) where TState : struct
            => device.WriteState(state);
    }
}

namespace UnityEngine.InputSystem.Layouts
{
    /// <summary>Marks a control in a device's state (imported by the game; none of it is called).</summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property, AllowMultiple = true)]
    public sealed class InputControlAttribute : Attribute { }
}

namespace UnityEngine.InputSystem.Users
{
    /// <summary>A player and the devices paired to it.</summary>
    public struct InputUser
    {
        static int s_NextId = 1;
        static readonly Dictionary<int, List<InputDevice>> s_Paired = new Dictionary<int, List<InputDevice>>();

        readonly int m_Id;
        InputUser(int id) { m_Id = id; }

        public bool valid => m_Id != 0 && s_Paired.ContainsKey(m_Id);

        internal static InputUser CreateUser()
        {
            var u = new InputUser(s_NextId++);
            s_Paired[u.m_Id] = new List<InputDevice>();
            return u;
        }

        /// <summary>Pairs the device to the user (a new user when none is given) and returns the user.</summary>
        public static InputUser PerformPairingWithDevice(InputDevice device, InputUser user = default)
        {
            if (device == null) throw new ArgumentNullException(nameof(device));
            if (!user.valid) user = CreateUser();
            var list = s_Paired[user.m_Id];
            if (!list.Contains(device)) list.Add(device);
            return user;
        }

        internal static bool IsPaired(InputUser user, InputDevice device)
            => user.valid && s_Paired[user.m_Id].Contains(device);

        internal static void Unpair(InputDevice device)
        {
            foreach (var list in s_Paired.Values) list.Remove(device);
        }

        internal static void ResetAll() => s_Paired.Clear();
    }
}
