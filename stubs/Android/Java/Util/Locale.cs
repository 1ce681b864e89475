// Stand-in for the Android platform (Mono.Android): java.util.Locale.
namespace Java.Util
{
    /// <summary>java.util.Locale over a .NET culture name.</summary>
    public sealed class Locale : Java.Lang.Object
    {
        public Locale(string language) : this(language, "") { }

        public Locale(string language, string country)
        {
            Language = (language ?? "").ToLowerInvariant();
            Country = (country ?? "").ToUpperInvariant();
        }

        public string Language { get; }

        public string Country { get; }

        public static Locale Default
        {
            get
            {
                var c = System.Globalization.CultureInfo.CurrentCulture;
                var parts = c.Name.Split('-');
                return new Locale(parts.Length > 0 && parts[0] != "" ? parts[0] : "en", parts.Length > 1 ? parts[1] : "");
            }
        }

        public static Locale English => new Locale("en");

        public static Locale Us => new Locale("en", "US");

        public static void SetDefault(Locale newLocale) { }

        public string DisplayLanguage => Language;

        public string ToLanguageTag() => Country == "" ? Language : Language + "-" + Country;

        public override string ToString() => Country == "" ? Language : Language + "_" + Country;
    }
}
