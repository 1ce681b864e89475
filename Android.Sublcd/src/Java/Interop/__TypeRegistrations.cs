/*
 * Registers a lookup callback for the "android/os" Java package with TypeManager, which resolves
 * Java class names to .NET types through a lazily built table of Java-to-managed name pairs.
 */
using Android.OS;

namespace Java.Interop {
	class __TypeRegistrations {
		static string[] package_android_os_mappings;

		public static void RegisterPackages ()
		{
			TypeManager.RegisterPackages (
					new string[]{"android/os"},
					new System.Converter<string,System.Type>[]{lookup_android_os_package});
		}

		static System.Type Lookup (string[] mappings, string javaType)
		{
			var type = TypeManager.LookupTypeMapping (mappings, javaType);
			// Returns null when no mapping matches.
			return type == null ? null : System.Type.GetType (type);
		}

		static System.Type lookup_android_os_package (string klass)
		{
			// The table is built on the first lookup.
			if (package_android_os_mappings == null)
				package_android_os_mappings = new string[]{
					"android/os/ISublcdManager$Stub:Android.OS.SublcdManagerStub",
				};
			return Lookup (package_android_os_mappings, klass);
		}
	}
}
