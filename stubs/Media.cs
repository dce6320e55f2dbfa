// Stand-in for Unity's textures and audio (UnityEngine.Texture2D, AudioClip, AudioSource):
// pictures are decoded by StbImageSharp and encoded by StbImageWriteSharp; the AudioSource is a
// device, so it only records what it plays, on the Engine clock.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using StbImageSharp;
using StbImageWriteSharp;

namespace UnityEngine
{
    public enum AudioType
    {
        MPEG
    }

    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
    }

    public class Texture2D : Texture
    {
        /// <summary>RGBA, 4 bytes a pixel, row by row.</summary>
        byte[] pixels;

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
            pixels = new byte[width * height * 4];
        }

        /// <summary>Takes the size and pixels of PNG or JPEG bytes; false, and unchanged, if they don't decode.</summary>
        public bool LoadImage(byte[] data)
        {
            ImageResult image;
            try
            {
                image = ImageResult.FromMemory(data, StbImageSharp.ColorComponents.RedGreenBlueAlpha);
            }
            catch (Exception)
            {
                return false;
            }
            width = image.Width;
            height = image.Height;
            pixels = image.Data;
            return true;
        }

        public byte[] EncodeToPNG()
        {
            using var stream = new MemoryStream();
            new ImageWriter().WritePng(pixels, width, height, StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha, stream);
            return stream.ToArray();
        }
    }

    public class AudioClip : Object
    {
        /// <summary>Interleaved samples, channels per frame.</summary>
        readonly float[] data;

        public AudioClip(string name, float[] data, int channels, int frequency)
        {
            this.name = name;
            this.data = data;
            this.channels = channels;
            this.frequency = frequency;
        }

        public int channels { get; }
        public int frequency { get; }
        public int samples => data.Length / channels;
        public float length => (float)samples / frequency;

        public bool GetData(float[] buffer, int offsetSamples)
        {
            Array.Copy(data, offsetSamples * channels, buffer, 0, Math.Min(buffer.Length, data.Length - offsetSamples * channels));
            return true;
        }
    }

    public class AudioSource : Behaviour
    {
        readonly List<(AudioClip clip, float start)> shots = new List<(AudioClip, float)>();

        public void PlayOneShot(AudioClip clip)
        {
            shots.Add((clip, Engine.time));
        }

        public void Stop()
        {
            shots.Clear();
        }

        /// <summary>The clips still sounding on the clock, for the start to show.</summary>
        public AudioClip[] Playing()
        {
            return shots.Where(s => Engine.time < s.start + s.clip.length).Select(s => s.clip).ToArray();
        }
    }
}
