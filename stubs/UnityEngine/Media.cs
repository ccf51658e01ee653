// Stand-in for the Unity engine's sound and image assets (AudioSource, AudioClip, Texture, Texture2D,
// RenderTexture, Material, Shader, HideFlags, Font, FontStyle, Graphics): they keep the values they
// are given; nothing is heard or drawn. An AudioSource plays for its clip's length (or loops).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        /// <summary>Seconds; a placeholder clip may set it ("AudioClip length=2.5"), else 0.</summary>
        public float length { get; private set; }
    }

    public sealed class AudioSource : Behaviour
    {
        AudioClip mClip;
        bool mPlaying;
        float mStart;

        public float volume = 1f;
        public bool loop;
        public bool mute;
        public bool playOnAwake = true;

        public AudioClip clip { get { return mClip; } set { mClip = value; mPlaying = false; } }

        /// <summary>True from Play until the clip's length has passed (for ever when looping).</summary>
        public bool isPlaying
        {
            get { return mPlaying && mClip && (loop || Time.time - mStart < mClip.length); }
        }

        public void Play() { mPlaying = mClip; mStart = Time.time; }
        public void Stop() { mPlaying = false; }
        public void Pause() { mPlaying = false; }
    }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }

    public sealed class Texture2D : Texture
    {
        Texture2D() : this(8, 8) { }
        internal Texture2D(int width, int height) { this.width = width; this.height = height; }

        /// <summary>Takes the size from a PNG or JPEG header when there is one; true for any bytes.</summary>
        internal bool LoadImage(byte[] data)
        {
            if (data == null) return false;
            if (data.Length >= 24 && data[0] == 0x89 && data[1] == (byte)'P' && data[2] == (byte)'N' && data[3] == (byte)'G')
            {
                width = (data[16] << 24) | (data[17] << 16) | (data[18] << 8) | data[19];
                height = (data[20] << 24) | (data[21] << 16) | (data[22] << 8) | data[23];
            }
            else if (data.Length > 4 && data[0] == 0xFF && data[1] == 0xD8)
            {
                for (int i = 2; i + 9 < data.Length;)
                {
                    if (data[i] != 0xFF) break;
                    byte m = data[i + 1];
                    int len = (data[i + 2] << 8) | data[i + 3];
                    if (m >= 0xC0 && m <= 0xC3) { height = (data[i + 5] << 8) | data[i + 6]; width = (data[i + 7] << 8) | data[i + 8]; break; }
                    i += 2 + len;
                }
            }
            else
            {
                width = 8; height = 8;
            }
            return true;
        }
    }

    public sealed class RenderTexture : Texture { }

    public sealed class Shader : Object
    {
        static readonly Dictionary<string, Shader> sShaders = new Dictionary<string, Shader>();

        /// <summary>Every shader name is known here: the same Shader object for the same name.</summary>
        public static Shader Find(string name)
        {
            if (name == null) return null;
            Shader s;
            if (!sShaders.TryGetValue(name, out s)) { s = new Shader(); s.name = name; sShaders[name] = s; }
            return s;
        }
    }

    public enum HideFlags { None = 0, HideAndDontSave = 13 }

    public class Material : Object
    {
        readonly Dictionary<string, object> mProps = new Dictionary<string, object>();

        public Material(Shader shader) { this.shader = shader; }
        internal Material(Material source)
        {
            shader = source.shader;
            color = source.color;
            foreach (var kv in source.mProps) mProps[kv.Key] = kv.Value;
            name = source.name;
        }
        internal Material() { }

        public Shader shader { get; set; }
        public Color color { get; set; } = new Color(1f, 1f, 1f, 1f);
        public HideFlags hideFlags { get; set; }
        public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }

        public void SetTexture(string propertyName, Texture texture) { mProps[propertyName] = texture; }
        Texture GetTexture(string propertyName) { object v; return mProps.TryGetValue(propertyName, out v) ? v as Texture : null; }
        public void SetFloat(string propertyName, float value) { mProps[propertyName] = value; }
        public void SetVector(string propertyName, Vector4 vector) { mProps[propertyName] = vector; }
    }

    public enum FontStyle { Normal = 0, Bold = 1, Italic = 2, BoldAndItalic = 3 }

    public sealed class Font : Object
    {
        /// <summary>Glyph rendering does not happen here; the request is accepted.</summary>
        public void RequestCharactersInTexture(string characters) { }
    }

    public static class Graphics
    {
        /// <summary>Post effects draw nothing here.</summary>
        public static void Blit(Texture source, RenderTexture dest, Material mat) { }
    }
}
