// Stand-in for the phone's side of Xamarin.Essentials (the served 1.8.1 throws
// NotImplementedInReferenceAssemblyException off a phone), with the members the app calls:
// Preferences kept in a JSON file, Connectivity, Launcher and Share printing what the phone would
// open or share, and DeviceInfo.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using System.Threading.Tasks;
using Android.App;
using Android.OS;

namespace Xamarin.Essentials
{
    public static class Platform
    {
        public static void Init(Activity activity, Bundle bundle)
        {
        }
    }

    /// <summary>Kept in LocalApplicationData (XDG_DATA_HOME on Linux), so a second start finds
    /// what the first saved.</summary>
    public static class Preferences
    {
        static readonly string file = Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create),
            "teldera", "preferences.json");

        static readonly Dictionary<string, string> values =
            File.Exists(file) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(file)) : new Dictionary<string, string>();

        static void Save()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            File.WriteAllText(file, JsonSerializer.Serialize(values));
        }

        public static string Get(string key, string defaultValue) =>
            values.TryGetValue(key, out var value) ? value : defaultValue;

        public static void Set(string key, string value)
        {
            values[key] = value;
            Save();
        }

        public static void Clear()
        {
            values.Clear();
            Save();
        }
    }

    public enum NetworkAccess
    {
        Unknown = 0,
        None = 1,
        Internet = 4
    }

    public static class Connectivity
    {
        /// <summary>None while the environment variable AIRPLANE_MODE is 1.</summary>
        public static NetworkAccess NetworkAccess =>
            Environment.GetEnvironmentVariable("AIRPLANE_MODE") == "1" ? NetworkAccess.None : NetworkAccess.Internet;
    }

    public static class Launcher
    {
        public static Task OpenAsync(Uri uri)
        {
            Console.WriteLine("[launcher] " + uri.AbsoluteUri);
            return Task.CompletedTask;
        }
    }

    public class ShareTextRequest
    {
        public string Title { get; set; }
        public string Text { get; set; }
        public string Uri { get; set; }
    }

    public static class Share
    {
        public static Task RequestAsync(ShareTextRequest request)
        {
            Console.WriteLine($"[share] {request.Title}: {request.Text} {request.Uri}");
            return Task.CompletedTask;
        }
    }

    public readonly struct DevicePlatform
    {
        readonly string name;

        DevicePlatform(string name)
        {
            this.name = name;
        }

        public static DevicePlatform Android { get; } = new DevicePlatform("Android");

        public override string ToString() => name;
    }

    public static class DeviceInfo
    {
        public static DevicePlatform Platform => DevicePlatform.Android;
    }
}
