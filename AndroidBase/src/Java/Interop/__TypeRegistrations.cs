/*
 * Registers a lookup with the Java interop TypeManager so that classes in the android/os package
 * resolve to .NET types. The mapping table is built lazily on the first lookup. Lookup returns
 * null when a name has no mapping or when Type.GetType cannot load the mapped type.
 */
using System;

namespace Java.Interop {
	internal class __TypeRegistrations {

		static string[]? package_android_os_mappings;

		public static void RegisterPackages ()
		{
			TypeManager.RegisterPackages (
					new[]{ "android/os" },
					new Converter<string, Type>[]{ 
					new (lookup_android_os_package),
					});
		}

		static Type? Lookup (string[]? mappings, string javaType)
		{
			var jniName = TypeManager.LookupTypeMapping (mappings, javaType);
			if (jniName == null) return null;
			return Type.GetType (jniName);
		}

		static Type? lookup_android_os_package (string klass)
		{
			package_android_os_mappings ??= new[]{
				"android/os/ISublcdManager$Stub:Android.OS.SublcdManagerStub",
			};

			return Lookup (package_android_os_mappings, klass);
		}
	}
}
