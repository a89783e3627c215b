// Stand-in for the Unity engine: audio, resources, web requests and JSON. Nothing is decoded or heard.
using System;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
    public class AudioClip : Object
    {
    }

    // While it plays a clip, time advances with the frames; Stop sets it back to 0.
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float time;
        public bool isPlaying;

        public void Play()
        {
            isPlaying = true;
        }

        public void Stop()
        {
            isPlaying = false;
            time = 0;
        }

        public void Pause()
        {
            isPlaying = false;
        }

        public void UnPause()
        {
            isPlaying = true;
        }

        internal void Advance(float seconds)
        {
            if (isPlaying && clip != null)
            {
                time += seconds;
            }
        }
    }

    public static class Resources
    {
        // The file Resources/<path>.* beside the build output, as an audio clip.
        public static Object Load(string path)
        {
            string folder = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path));
            string name = Path.GetFileName(path);
            if (Directory.Exists(folder) && Directory.GetFiles(folder, name + ".*").Length > 0)
            {
                return new AudioClip { name = name };
            }
            return null;
        }
    }

    // file:// reads the file, http(s):// makes a GET with a short time-out; the request is done when the constructor returns.
    public class WWW : IDisposable
    {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(5) };
        readonly string url;
        public string error;
        public byte[] bytes = new byte[0];
        public string text => Encoding.UTF8.GetString(bytes);

        public WWW(string url)
        {
            this.url = url;
            try
            {
                bytes = url.StartsWith("file://") ? File.ReadAllBytes(url.Substring(7)) : client.GetByteArrayAsync(url).GetAwaiter().GetResult();
            }
            catch (Exception e)
            {
                error = e.Message;
            }
        }

        public AudioClip GetAudioClip()
        {
            return error == null ? new AudioClip { name = Path.GetFileNameWithoutExtension(url) } : null;
        }

        public void Dispose()
        {
        }
    }

    public static class JsonUtility
    {
        static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };

        public static string ToJson(object obj)
        {
            return JsonSerializer.Serialize(obj, obj.GetType(), options);
        }

        public static T FromJson<T>(string json)
        {
            return JsonSerializer.Deserialize<T>(json, options);
        }
    }
}

// Only imported by the menu's script; a namespace needs a type to exist in an assembly.
namespace UnityEngine.Networking
{
    static class Namespace
    {
    }
}
