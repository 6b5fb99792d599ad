// Stand-in for the Unity engine's assets, animation, web requests (UnityEngine) and UI (UnityEngine.UI). There is no renderer:
// materials, textures and sprites are named objects; an animation state keeps its time; WWW reads file:// and http:// addresses.
using System;
using System.Buffers.Binary;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;

namespace UnityEngine
{
    public class Material : Object { }

    public class Renderer : Component
    {
        public Material material;
    }

    public class Texture2D : Object
    {
        public int width, height;

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }
    }

    public class Sprite : Object
    {
        public Texture2D texture;

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite { texture = texture, name = texture.name };
    }

    public class AnimationClip : Object { }

    public class AnimationState
    {
        public float time, speed = 1;
        public override string ToString() => FormattableString.Invariant($"time {time:F2} speed {speed:F2}");
    }

    public class Animation : Behaviour
    {
        public AnimationClip clip;
        AnimationState state;

        /// <summary>The clip's state (an Animation here plays its one clip).</summary>
        public AnimationState this[string name] => state ??= new AnimationState();

        internal void Advance()
        {
            if (state != null && enabled) state.time += state.speed * Time.deltaTime;
        }
    }

    public class Animator : Behaviour
    {
        internal Dictionary<string, bool> bools = new Dictionary<string, bool>();
        /// <summary>The host's: the animation event that ends the clip a bool's value plays.</summary>
        public Dictionary<(string, bool), string> events = new Dictionary<(string, bool), string>();

        public void SetBool(string name, bool value)
        {
            if (GetBool(name) == value) return;
            bools[name] = value;
            if (events.TryGetValue((name, value), out string e)) gameObject.SendMessage(e);
        }

        public bool GetBool(string name) => bools.TryGetValue(name, out bool value) && value;
    }

    public class WWW
    {
        public string error;
        byte[] bytes;
        string url;

        /// <summary>Downloads at once: the download is done when the coroutine that yields it resumes.</summary>
        public WWW(string url)
        {
            this.url = url;
            try
            {
                bytes = url.StartsWith("file://") ? File.ReadAllBytes(new Uri(url).LocalPath) : new HttpClient().GetByteArrayAsync(url).Result;
            }
            catch (Exception e)
            {
                error = e.Message;
            }
        }

        public string text => Encoding.UTF8.GetString(bytes);
        /// <summary>A PNG's size, read from its header, and the name of its file.</summary>
        public Texture2D texture =>
            new Texture2D(BinaryPrimitives.ReadInt32BigEndian(bytes.AsSpan(16)), BinaryPrimitives.ReadInt32BigEndian(bytes.AsSpan(20))) { name = Path.GetFileName(url) };
    }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text;
    }

    public class Image : Behaviour
    {
        public Sprite sprite;
        public Color color = new Color(1, 1, 1, 1);
    }

    public class InputField : Behaviour
    {
        public string text = "";
    }

    public class Button : Behaviour
    {
        /// <summary>The host's: what a press calls, as the editor joined it.</summary>
        public Action onClick;
    }
}
