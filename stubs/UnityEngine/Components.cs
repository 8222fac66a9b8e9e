// A stand-in for the Unity engine: the built-in components that src/ uses, as plain holders of the
// values it sets, the sound (a printed line) and the keyboard.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Renderer : Component
    {
        public bool enabled = true;
    }

    public class SpriteRenderer : Renderer
    {
        public Color color = new Color(1, 1, 1, 1);
    }

    public class TrailRenderer : Renderer
    {
    }

    public class LineRenderer : Renderer
    {
        Vector3[] positions = new Vector3[0];

        public int positionCount
        {
            get => positions.Length;
            set => Array.Resize(ref positions, value);
        }

        public void SetPosition(int index, Vector3 position) => positions[index] = position;
    }

    // Moves its transform by velocity each frame; there are no collisions.
    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
    }

    public class ParticleSystem : Component
    {
        Color startColor;

        public MainModule main => new MainModule(this);

        public struct MainModule
        {
            readonly ParticleSystem system;

            internal MainModule(ParticleSystem system) => this.system = system;

            public Color startColor
            {
                get => system.startColor;
                set => system.startColor = value;
            }
        }
    }

    public class Camera : Component
    {
        public static Camera main => Engine.Running<Camera>().FirstOrDefault(c => c.gameObject.CompareTag("MainCamera"));
    }

    public class AudioClip : Object
    {
    }

    public class AudioSource : Component
    {
        // Plays nothing: the stand-in for the speaker prints one line naming the clip.
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume) => Console.WriteLine("(sound: " + clip.name + ")");
    }

    public enum KeyCode
    {
        Alpha1 = '1',
        Alpha2 = '2'
    }

    public static class Input
    {
        static readonly HashSet<string> held = new HashSet<string>(), down = new HashSet<string>(), tapped = new HashSet<string>();

        public static bool anyKeyDown => down.Count > 0;

        public static bool GetKeyDown(KeyCode key) => down.Contains(((char)key).ToString());

        public static float GetAxisRaw(string axisName) => axisName == "Horizontal"
            ? Held("right", "d") - Held("left", "a")
            : Held("up", "w") - Held("down", "s");

        static float Held(string arrow, string letter) => held.Contains(arrow) || held.Contains(letter) ? 1 : 0;

        // Host side: holds or releases a key by name; it goes down on the frame it is first held.
        public static void Hold(string key, bool hold)
        {
            if (!hold)
            {
                held.Remove(key);
            }
            else if (held.Add(key))
            {
                down.Add(key);
            }
        }

        // Host side: presses a key for the next frame.
        public static void Press(string key)
        {
            Hold(key, true);
            tapped.Add(key);
        }

        internal static void EndFrame()
        {
            down.Clear();
            held.ExceptWith(tapped);
            tapped.Clear();
        }
    }
}
