/*
 * Declares the managed binding for the Java interface android/os/ISublcdManager, so .NET for
 * Android code can call its methods through a Java peer. Each Register attribute pairs a member
 * with a Java method name and a JNI signature, and names a handler on
 * Android.OS.ISublcdManagerInvoker in the AndroidBase assembly that the runtime uses to route the
 * call. The names p0, p1 and so on carry no meaning; the JNI signatures give each parameter's Java
 * type and position.
 */
namespace Android.OS
{
	/// <summary>
	/// On a type, the signature argument is empty and the third argument names the invoker class
	/// that wraps Java objects handed back as this interface.
	/// </summary>
	[global::Android.Runtime.Register("android/os/ISublcdManager", "", "Android.OS.ISublcdManagerInvoker")]
	public interface ISublcdManager : global::Android.OS.IInterface, global::Android.Runtime.IJavaObject, global::System.IDisposable, global::Java.Interop.IJavaPeerable
	{
		/// <summary>
		/// Read-only property bound to the Java getter getCurrentPkgName; ()Ljava/lang/String;
		/// means no arguments and a java.lang.String result, marshalled to a .NET string.
		/// </summary>
		string CurrentPkgName {
			[global::Android.Runtime.Register("getCurrentPkgName", "()Ljava/lang/String;", "GetGetCurrentPkgNameHandler:Android.OS.ISublcdManagerInvoker, AndroidBase")]
			get;
		}

		/// <summary>
		/// Bound to getHallStatus with signature ()I, so the Java int comes back as a 32-bit C#
		/// int.
		/// </summary>
		int HallStatus {
			[global::Android.Runtime.Register("getHallStatus", "()I", "GetGetHallStatusHandler:Android.OS.ISublcdManagerInvoker, AndroidBase")]
			get;
		}

		/// <summary>
		/// Z in a JNI signature is a Java boolean, so (Ljava/lang/String;)Z takes one string and
		/// returns bool; the other string-to-bool members below share this shape.
		/// </summary>
		[global::Android.Runtime.Register("back", "(Ljava/lang/String;)Z", "GetBack_Ljava_lang_String_Handler:Android.OS.ISublcdManagerInvoker, AndroidBase")]
		bool Back(string p0);

		[global::Android.Runtime.Register("backHome", "()Z", "GetBackHomeHandler:Android.OS.ISublcdManagerInvoker, AndroidBase")]
		bool BackHome();

		[global::Android.Runtime.Register("clearArea", "(IIIIZ)I", "GetClearArea_IIIIZHandler:Android.OS.ISublcdManagerInvoker, AndroidBase")]
		int ClearArea(int p0, int p1, int p2, int p3, bool p4);

		[global::Android.Runtime.Register("clearContentArea", "(Z)I", "GetClearContentArea_ZHandler:Android.OS.ISublcdManagerInvoker, AndroidBase")]
		int ClearContentArea(bool p0);

		[global::Android.Runtime.Register("drawPicture", "(IIII[I)I", "GetDrawPicture_IIIIarrayIHandler:Android.OS.ISublcdManagerInvoker, AndroidBase")]
		int DrawPicture(int p0, int p1, int p2, int p3, int[] p4);

		[global::Android.Runtime.Register("drawRectangle", "(IIIII)I", "GetDrawRectangle_IIIIIHandler:Android.OS.ISublcdManagerInvoker, AndroidBase")]
		int DrawRectangle(int p0, int p1, int p2, int p3, int p4);

		/// <summary>
		/// The signature lists five ints, a string and three more ints, matching p0 to p8 by
		/// position; reordering these parameters without changing the signature would break the
		/// binding.
		/// </summary>
		[global::Android.Runtime.Register("drawText", "(IIIIILjava/lang/String;III)I", "GetDrawText_IIIIILjava_lang_String_IIIHandler:Android.OS.ISublcdManagerInvoker, AndroidBase")]
		int DrawText(int p0, int p1, int p2, int p3, int p4, string p5, int p6, int p7, int p8);

		[global::Android.Runtime.Register("enterSleep", "()I", "GetEnterSleepHandler:Android.OS.ISublcdManagerInvoker, AndroidBase")]
		int EnterSleep();

		[global::Android.Runtime.Register("exitSleep", "()I", "GetExitSleepHandler:Android.OS.ISublcdManagerInvoker, AndroidBase")]
		int ExitSleep();

		[global::Android.Runtime.Register("flush", "()I", "GetFlushHandler:Android.OS.ISublcdManagerInvoker, AndroidBase")]
		int Flush();

		[global::Android.Runtime.Register("getSystemPermissions", "(Ljava/lang/String;)Z", "GetGetSystemPermissions_Ljava_lang_String_Handler:Android.OS.ISublcdManagerInvoker, AndroidBase")]
		bool GetSystemPermissions(string p0);

		[global::Android.Runtime.Register("hideStatus", "(Z)Z", "GetHideStatus_ZHandler:Android.OS.ISublcdManagerInvoker, AndroidBase")]
		bool HideStatus(bool p0);

		[global::Android.Runtime.Register("isScreenEnable", "(Ljava/lang/String;)Z", "GetIsScreenEnable_Ljava_lang_String_Handler:Android.OS.ISublcdManagerInvoker, AndroidBase")]
		bool IsScreenEnable(string p0);

		[global::Android.Runtime.Register("lockKpdNumber", "()I", "GetLockKpdNumberHandler:Android.OS.ISublcdManagerInvoker, AndroidBase")]
		int LockKpdNumber();

		[global::Android.Runtime.Register("readyFlag", "()I", "GetReadyFlagHandler:Android.OS.ISublcdManagerInvoker, AndroidBase")]
		int ReadyFlag();

		[global::Android.Runtime.Register("registerEvent", "(Ljava/lang/String;)Z", "GetRegisterEvent_Ljava_lang_String_Handler:Android.OS.ISublcdManagerInvoker, AndroidBase")]
		bool RegisterEvent(string p0);

		[global::Android.Runtime.Register("setFont", "(Ljava/lang/String;)I", "GetSetFont_Ljava_lang_String_Handler:Android.OS.ISublcdManagerInvoker, AndroidBase")]
		int SetFont(string p0);

		[global::Android.Runtime.Register("setFontColor", "(I)I", "GetSetFontColor_IHandler:Android.OS.ISublcdManagerInvoker, AndroidBase")]
		int SetFontColor(int p0);

		[global::Android.Runtime.Register("setFontSize", "(I)I", "GetSetFontSize_IHandler:Android.OS.ISublcdManagerInvoker, AndroidBase")]
		int SetFontSize(int p0);

		/// <summary>
		/// The only void member: (I)V takes one int and returns nothing.
		/// </summary>
		[global::Android.Runtime.Register("setIdleStyle", "(I)V", "GetSetIdleStyle_IHandler:Android.OS.ISublcdManagerInvoker, AndroidBase")]
		void SetIdleStyle(int p0);

		[global::Android.Runtime.Register("switchTp", "(I)I", "GetSwitchTp_IHandler:Android.OS.ISublcdManagerInvoker, AndroidBase")]
		int SwitchTp(int p0);

		[global::Android.Runtime.Register("switchTpGloveMode", "(I)I", "GetSwitchTpGloveMode_IHandler:Android.OS.ISublcdManagerInvoker, AndroidBase")]
		int SwitchTpGloveMode(int p0);

		[global::Android.Runtime.Register("turnOffKpd", "()I", "GetTurnOffKpdHandler:Android.OS.ISublcdManagerInvoker, AndroidBase")]
		int TurnOffKpd();

		[global::Android.Runtime.Register("turnOnKpd", "()I", "GetTurnOnKpdHandler:Android.OS.ISublcdManagerInvoker, AndroidBase")]
		int TurnOnKpd();

		[global::Android.Runtime.Register("unlockKpdNumber", "()I", "GetUnlockKpdNumberHandler:Android.OS.ISublcdManagerInvoker, AndroidBase")]
		int UnlockKpdNumber();

		[global::Android.Runtime.Register("unregisterEvent", "(Ljava/lang/String;)Z", "GetUnregisterEvent_Ljava_lang_String_Handler:Android.OS.ISublcdManagerInvoker, AndroidBase")]
		bool UnregisterEvent(string p0);

		[global::Android.Runtime.Register("updateBatteryChip", "()I", "GetUpdateBatteryChipHandler:Android.OS.ISublcdManagerInvoker, AndroidBase")]
		int UpdateBatteryChip();
	}
}
