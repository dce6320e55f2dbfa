// Stand-in for Unity's textures and audio (UnityEngine.Texture2D, AudioClip, AudioSource).
using System;

namespace UnityEngine
{
    public enum AudioType
    {
        UNKNOWN,
        MPEG,
        WAV
    }

    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        public bool LoadImage(byte[] data)
        {
            return false;
        }

        public byte[] EncodeToPNG()
        {
            return Array.Empty<byte>();
        }
    }

    public class AudioClip : Object
    {
    }

    public class AudioSource : Behaviour
    {
        public void PlayOneShot(AudioClip clip)
        {
        }

        public void Stop()
        {
        }
    }
}
