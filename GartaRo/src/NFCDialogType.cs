/*
 * NFC dialog kinds; LockDevice is an alias of DontWorkOnBaground, and Main is an alias of Scan.
 */
namespace GartaRo
{
	public enum NFCDialogType
	{
		None, 
		Scan, 
		ErorrUnsupported, 
		Ok, 
		NoInternetConnection, 
		DontWorkOnBaground,
		LockDevice = DontWorkOnBaground,
		Main = Scan
	}
}
