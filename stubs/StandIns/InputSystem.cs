// Stand-in for the Unity Input System: the keyboard's controls by path, pressed as the host's `key` says.
using System;

namespace UnityEngine.InputSystem
{
    public class InputControl
    {
        internal string path;
    }

    public class Keyboard
    {
        public static Keyboard current { get; } = new();

        public InputControl this[string path] => new Controls.ButtonControl { path = path };
    }
}

namespace UnityEngine.InputSystem.Controls
{
    public class ButtonControl : InputControl
    {
        public bool wasPressedThisFrame => string.Equals(path, Engine.key, StringComparison.OrdinalIgnoreCase);
    }
}
