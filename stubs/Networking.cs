// Stand-in for UnityEngine.Networking's web requests, which src/ uses to read local files: a
// path or file:// URL is read at once; an MP3 decodes to an AudioClip through NLayer.
using System;
using System.Collections.Generic;
using System.IO;
using NLayer;

namespace UnityEngine.Networking
{
    /// <summary>
    /// SendWebRequest reads the path or file: URL at once, so result is set before it returns,
    /// unlike Unity, where the request finishes later; an http address is read as a file path here.
    /// </summary>
    public class UnityWebRequest : IDisposable
    {
        public enum Result
        {
            InProgress,
            Success,
            ConnectionError,
            ProtocolError
        }

        internal byte[] data;
        public Result result = Result.InProgress;
        public string error;

        public UnityWebRequest(string uri)
        {
            url = uri;
        }

        public string url { get; }

        /// <summary>Reads the file; the returned operation is already finished.</summary>
        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            try
            {
                data = File.ReadAllBytes(url.StartsWith("file:") ? new Uri(url).LocalPath : url);
                result = Result.Success;
            }
            catch (Exception e)
            {
                result = Result.ConnectionError;
                error = "Cannot read " + url + ": " + e.Message;
            }
            return new UnityWebRequestAsyncOperation();
        }

        public void Dispose()
        {
        }
    }

    public class UnityWebRequestAsyncOperation
    {
    }

    public static class UnityWebRequestTexture
    {
        public static UnityWebRequest GetTexture(string uri)
        {
            return new UnityWebRequest(uri);
        }
    }

    public static class UnityWebRequestMultimedia
    {
        /// <summary>
        /// audioType is ignored and the data is always decoded as MP3, whereas Unity uses it to
        /// choose the decoder.
        /// </summary>
        public static UnityWebRequest GetAudioClip(string uri, AudioType audioType)
        {
            return new UnityWebRequest(uri);
        }
    }

    public static class DownloadHandlerTexture
    {
        public static Texture2D GetContent(UnityWebRequest www)
        {
            var texture = new Texture2D(1, 1);
            if (!texture.LoadImage(www.data)) throw new InvalidDataException("not a PNG or JPEG picture");
            return texture;
        }
    }

    public static class DownloadHandlerAudioClip
    {
        public static AudioClip GetContent(UnityWebRequest www)
        {
            using var mpeg = new MpegFile(new MemoryStream(www.data));
            var samples = new List<float>();
            var buffer = new float[4096];
            int read;
            while ((read = mpeg.ReadSamples(buffer, 0, buffer.Length)) > 0)
            {
                samples.AddRange(new ArraySegment<float>(buffer, 0, read));
            }
            return new AudioClip(Path.GetFileNameWithoutExtension(www.url), samples.ToArray(), mpeg.Channels, mpeg.SampleRate);
        }
    }
}
