// Stand-in for the Unity engine's audio mixer, UI Text, scene management and Input System: only the members that the game's scripts call.
using System;
using System.Collections.Generic;

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        readonly Dictionary<string, float> values = new();

        /// <summary>
        /// Any name is stored and true is returned here, whereas Unity returns false for a
        /// parameter the mixer does not expose.
        /// </summary>
        public bool SetFloat(string name, float value)
        {
            values[name] = value;
            return true;
        }

        public bool GetFloat(string name, out float value) => values.TryGetValue(name, out value);
    }

    public class AudioMixerGroup : Object { }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text;
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager { }
}

namespace UnityEngine.InputSystem
{
    public class InputAction
    {
        public struct CallbackContext { }

        public event Action<CallbackContext> performed;
        public bool enabled { get; private set; }
        float value;

        public void Enable() => enabled = true;
        public void Disable() => enabled = false;
        public T ReadValue<T>() where T : struct => enabled ? (T)(object)value : default;

        public void Press()
        {
            if (enabled) performed?.Invoke(default);
        }

        public void Hold(float held) => value = held;
    }
}
