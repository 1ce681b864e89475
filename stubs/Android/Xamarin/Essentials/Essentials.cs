// Stand-in for Xamarin.Essentials: text to speech, clipboard, app info and the Permissions class.
// Speech prints one line (there is no speaker); the clipboard keeps its text; the app's theme is light.
using System.Threading;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public class Locale
    {
        public string Language { get; }
        public string Country { get; }
        public string Name { get; }
        public string Id { get; }
    }

    public class SpeechOptions
    {
        public Locale Locale { get; set; }
        public float? Pitch { get; set; }
        public float? Volume { get; set; }
    }

    public static class TextToSpeech
    {
        public static Task SpeakAsync(string text, CancellationToken cancelToken = default) => SpeakAsync(text, null, cancelToken);

        /// <summary>Prints the text as one line; completes at once (or is cancelled).</summary>
        public static Task SpeakAsync(string text, SpeechOptions options, CancellationToken cancelToken = default)
        {
            if (cancelToken.IsCancellationRequested)
                return Task.FromCanceled(cancelToken);
            AndroidHost.Device.Show("TextToSpeech: " + text);
            return Task.CompletedTask;
        }

        public static Task<System.Collections.Generic.IEnumerable<Locale>> GetLocalesAsync() => Task.FromResult<System.Collections.Generic.IEnumerable<Locale>>(new Locale[0]);
    }

    public static class Clipboard
    {
        static string _text;

        public static bool HasText => !string.IsNullOrEmpty(_text);

        public static Task SetTextAsync(string text)
        {
            _text = text;
            return Task.CompletedTask;
        }

        public static Task<string> GetTextAsync() => Task.FromResult(_text);
    }

    public enum AppTheme
    {
        Unspecified = 0,
        Light = 1,
        Dark = 2,
    }

    public static class AppInfo
    {
        public static AppTheme RequestedTheme => AppTheme.Light;

        public static string PackageName => AndroidHost.Device.PackageName;

        public static string Name => AndroidHost.Device.PackageName;

        public static string VersionString => "1.0";

        public static string BuildString => "1";
    }

    public enum PermissionStatus
    {
        Unknown = 0,
        Denied = 1,
        Disabled = 2,
        Granted = 3,
        Restricted = 4,
    }

    public static partial class Permissions
    {
        public abstract class BasePermission
        {
        }
    }
}
