// Stand-in for the WavUtility script: turns an AudioClip into WAV bytes and back.
using UnityEngine;

public static class WavUtility
{
    public static AudioClip ToAudioClip(byte[] fileBytes, int offsetSamples = 0, string name = "wav")
    {
        return new AudioClip();
    }

    public static byte[] FromAudioClip(AudioClip audioClip)
    {
        return new byte[0];
    }
}
