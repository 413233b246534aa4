// Stand-in for the Input System package (UnityEngine.InputSystem, .Users, .LowLevel): keys and gamepads that the host drives.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.InputSystem.LowLevel;
using UnityEngine.InputSystem.Users;

namespace UnityEngine.InputSystem
{
    public enum Key { None, Space, Enter, W, A, S, D, UpArrow, DownArrow, LeftArrow, RightArrow, F2, LeftShift, RightShift, LeftAlt, RightAlt }

    public class InputDevice { }

    public class InputControl
    {
        public InputDevice device { get; internal set; }
    }

    public class KeyControl
    {
        internal Key[] keys;
        public bool isPressed => keys.Any(Keyboard.current.held.Contains);
        /// <summary>Down now, up at the frame before.</summary>
        public bool wasPressedThisFrame => keys.Any(k => Keyboard.current.downFrame.TryGetValue(k, out int f) && f == Engine.frame);
    }

    public class Keyboard : InputDevice
    {
        /// <summary>
        /// Always one keyboard here; Unity's Keyboard.current is null when no keyboard is present.
        /// </summary>
        public static Keyboard current { get; } = new Keyboard();
        internal HashSet<Key> held = new HashSet<Key>();
        internal readonly Dictionary<Key, int> downFrame = new Dictionary<Key, int>();

        public KeyControl this[Key key] => new KeyControl { keys = new[] { key } };
        public KeyControl shiftKey => new KeyControl { keys = new[] { Key.LeftShift, Key.RightShift } };
        public KeyControl altKey => new KeyControl { keys = new[] { Key.LeftAlt, Key.RightAlt } };

        /// <summary>Stand-in only: the host holds exactly these keys from the next frame on.</summary>
        public void Hold(params Key[] keys)
        {
            foreach (Key key in keys.Except(held))
            {
                downFrame[key] = Engine.frame + 1;
            }
            held = new HashSet<Key>(keys);
        }
    }

    public class Gamepad : InputDevice
    {
        internal PlayerInput user;

        /// <summary>
        /// Stand-in only: the host moves the left stick and the south button. A pad that no live
        /// PlayerInput holds is reported as unpaired; a held one reaches its player.
        /// </summary>
        public void Input(Vector2 leftStick, bool south)
        {
            if (!user)
            {
                InputUser.Used(new InputControl { device = this });
            }
            if (user)
            {
                user.gameObject.SendMessage("OnMove", new InputAction.CallbackContext { value = leftStick });
                user.gameObject.SendMessage("OnDistract", new InputAction.CallbackContext { value = south ? 1f : 0f });
            }
        }
    }

    /// <summary>
    /// Stand-in only: a button on one key, or a digital 2D composite on up, down, left and right keys.
    /// </summary>
    public class InputAction
    {
        private readonly Key[] keys;
        private bool enabled;

        public InputAction(params Key[] keys) => this.keys = keys;

        public void Enable() => enabled = true;
        public void Disable() => enabled = false;

        public TValue ReadValue<TValue>() where TValue : struct
        {
            float[] down = keys.Select(k => enabled && Keyboard.current[k].isPressed ? 1f : 0f).ToArray();
            return (TValue)(keys.Length == 1 ? down[0] : (object)new Vector2(down[3] - down[2], down[0] - down[1]).normalized);
        }

        public struct CallbackContext
        {
            internal object value;
            public TValue ReadValue<TValue>() where TValue : struct => value is TValue v ? v : default;
        }
    }

    public class InputActionReference : ScriptableObject
    {
        public InputAction action { get; private set; }
        public static InputActionReference Create(InputAction action) => new InputActionReference { action = action };
    }

    public class PlayerInput : MonoBehaviour { }

    public class PlayerInputManager : MonoBehaviour
    {
        public GameObject playerPrefab;

        /// <summary>
        /// The index, split-screen and scheme arguments are ignored and no player limit is checked
        /// here, while Unity's PlayerInputManager uses them when it joins a player.
        /// </summary>
        public PlayerInput JoinPlayer(int playerIndex = -1, int splitScreenIndex = -1, string controlScheme = null, InputDevice pairWithDevice = null)
        {
            PlayerInput player = Instantiate(playerPrefab).GetComponent<PlayerInput>();
            if (pairWithDevice is Gamepad pad)
            {
                pad.user = player;
            }
            gameObject.SendMessage("OnPlayerJoined", player);
            return player;
        }
    }
}

namespace UnityEngine.InputSystem.LowLevel
{
    public struct InputEventPtr { }
}

namespace UnityEngine.InputSystem.Users
{
    public static class InputUser
    {
        public static event Action<InputControl, InputEventPtr> onUnpairedDeviceUsed;
        public static int listenForUnpairedDeviceActivity;

        internal static void Used(InputControl control)
        {
            if (listenForUnpairedDeviceActivity > 0)
            {
                onUnpairedDeviceUsed?.Invoke(control, new InputEventPtr());
            }
        }
    }
}
