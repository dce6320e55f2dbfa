// Stand-in for the WavUtility script: writes an AudioClip as a 16-bit PCM WAV file's bytes and
// reads such bytes back into a clip.
using System;
using System.IO;
using System.Text;
using UnityEngine;

public static class WavUtility
{
    /// <summary>offsetSamples is not used: the clip holds every sample of the file.</summary>
    public static AudioClip ToAudioClip(byte[] fileBytes, int offsetSamples = 0, string name = "wav")
    {
        using var reader = new BinaryReader(new MemoryStream(fileBytes));
        if (Encoding.ASCII.GetString(reader.ReadBytes(4)) != "RIFF") throw new InvalidDataException("not a WAV file");
        reader.ReadBytes(8);
        int channels = 0, frequency = 0;
        while (true)
        {
            string chunk = Encoding.ASCII.GetString(reader.ReadBytes(4));
            int size = reader.ReadInt32();
            if (chunk == "fmt ")
            {
                byte[] format = reader.ReadBytes(size);
                channels = BitConverter.ToInt16(format, 2);
                frequency = BitConverter.ToInt32(format, 4);
            }
            else if (chunk == "data")
            {
                // Every data chunk is read as 16-bit samples, whatever bit depth the fmt chunk
                // gives. The public WavUtility also reads 8, 24 and 32-bit data.
                var data = new float[size / 2];
                for (int i = 0; i < data.Length; i++)
                {
                    data[i] = reader.ReadInt16() / 32768f;
                }
                return new AudioClip(name, data, channels, frequency);
            }
            else
            {
                reader.ReadBytes(size);
            }
        }
    }

    public static byte[] FromAudioClip(AudioClip audioClip)
    {
        var data = new float[audioClip.samples * audioClip.channels];
        audioClip.GetData(data, 0);
        using var stream = new MemoryStream();
        using var writer = new BinaryWriter(stream);
        writer.Write(Encoding.ASCII.GetBytes("RIFF"));
        writer.Write(36 + data.Length * 2);
        writer.Write(Encoding.ASCII.GetBytes("WAVEfmt "));
        writer.Write(16);
        writer.Write((short)1);
        writer.Write((short)audioClip.channels);
        writer.Write(audioClip.frequency);
        writer.Write(audioClip.frequency * audioClip.channels * 2);
        writer.Write((short)(audioClip.channels * 2));
        writer.Write((short)16);
        writer.Write(Encoding.ASCII.GetBytes("data"));
        writer.Write(data.Length * 2);
        foreach (float sample in data)
        {
            writer.Write((short)(Math.Clamp(sample, -1f, 1f) * 32767));
        }
        writer.Flush();
        return stream.ToArray();
    }
}
