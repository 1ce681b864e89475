/*
 * Declares the managed face of a Java binder interface for the service. Each member is tied by a
 * Register attribute to a Java method name, a JNI signature, and a handler factory on
 * ISublcdManagerInvoker that the runtime uses to obtain the delegate for that method. Calls made
 * through this interface reach the Java object via that invoker. The interface holds no state of
 * its own.
 */
using Android.Content;
using Android.Runtime;
using Android.Views;
using Android.Graphics;
using Java.Util.Concurrent;
using Java.Lang.Reflect;

namespace Android.OS
{
	
	/// <summary>
	/// The empty second argument is the signature slot, which a type does not use. The third
	/// argument names the invoker class the runtime uses to wrap a Java object exposed as this
	/// interface.
	/// </summary>
	[Register ("android/os/ISublcdManager", "", "Android.OS.ISublcdManagerInvoker")]
	public interface ISublcdManager : global::Android.OS.IInterface, global::Android.Runtime.IJavaObject, global::System.IDisposable
	{
		/// <summary>
		/// Maps to the Java getter getCurrentPkgName. The signature ()Ljava/lang/String; means it
		/// takes nothing and returns a java.lang.String, which reaches managed code as a string.
		/// </summary>
		string CurrentPkgName {
			[Register ("getCurrentPkgName", "()Ljava/lang/String;", "GetGetCurrentPkgNameHandler:Android.OS.ISublcdManagerInvoker, Lantetor.Android")]
			get;
		}

		int HallStatus {
			[Register ("getHallStatus", "()I", "GetGetHallStatusHandler:Android.OS.ISublcdManagerInvoker, Lantetor.Android")]
			get;
		}

		/// <summary>
		/// Handler names end with ", Lantetor.Android", the assembly that must contain the invoker,
		/// so moving the type to another assembly breaks the lookup.
		/// </summary>
		[Register ("back", "(Ljava/lang/String;)Z", "GetBack_Ljava_lang_String_Handler:Android.OS.ISublcdManagerInvoker, Lantetor.Android")]
		bool Back (string p0);

		[Register ("backHome", "()Z", "GetBackHomeHandler:Android.OS.ISublcdManagerInvoker, Lantetor.Android")]
		bool BackHome ();

		[Register ("clearArea", "(IIIIZ)I", "GetClearArea_IIIIZHandler:Android.OS.ISublcdManagerInvoker, Lantetor.Android")]
		int ClearArea (int p0, int p1, int p2, int p3, bool p4);

		[Register ("clearContentArea", "(Z)I", "GetClearContentArea_ZHandler:Android.OS.ISublcdManagerInvoker, Lantetor.Android")]
		int ClearContentArea (bool p0);

		[Register ("drawPicture", "(IIII[I)I", "GetDrawPicture_IIIIarrayIHandler:Android.OS.ISublcdManagerInvoker, Lantetor.Android")]
		int DrawPicture (int p0, int p1, int p2, int p3, int[] p4);

		[Register ("drawRectangle", "(IIIII)I", "GetDrawRectangle_IIIIIHandler:Android.OS.ISublcdManagerInvoker, Lantetor.Android")]
		int DrawRectangle (int p0, int p1, int p2, int p3, int p4);

		/// <summary>
		/// The signature reads five ints, a java.lang.String, then three more ints, and returns an
		/// int. The string therefore sits at p5, and the nine managed parameters line up one-to-one
		/// with the JNI types.
		/// </summary>
		[Register ("drawText", "(IIIIILjava/lang/String;III)I", "GetDrawText_IIIIILjava_lang_String_IIIHandler:Android.OS.ISublcdManagerInvoker, Lantetor.Android")]
		int DrawText (int p0, int p1, int p2, int p3, int p4, string p5, int p6, int p7, int p8);

		[Register ("enterSleep", "()I", "GetEnterSleepHandler:Android.OS.ISublcdManagerInvoker, Lantetor.Android")]
		int EnterSleep ();

		[Register ("exitSleep", "()I", "GetExitSleepHandler:Android.OS.ISublcdManagerInvoker, Lantetor.Android")]
		int ExitSleep ();

		[Register ("flush", "()I", "GetFlushHandler:Android.OS.ISublcdManagerInvoker, Lantetor.Android")]
		int Flush ();

		[Register ("getSystemPermissions", "(Ljava/lang/String;)Z", "GetGetSystemPermissions_Ljava_lang_String_Handler:Android.OS.ISublcdManagerInvoker, Lantetor.Android")]
		bool GetSystemPermissions (string p0);

		[Register ("hideStatus", "(Z)Z", "GetHideStatus_ZHandler:Android.OS.ISublcdManagerInvoker, Lantetor.Android")]
		bool HideStatus (bool p0);

		[Register ("isScreenEnable", "(Ljava/lang/String;)Z", "GetIsScreenEnable_Ljava_lang_String_Handler:Android.OS.ISublcdManagerInvoker, Lantetor.Android")]
		bool IsScreenEnable (string p0);

		[Register ("lockKpdNumber", "()I", "GetLockKpdNumberHandler:Android.OS.ISublcdManagerInvoker, Lantetor.Android")]
		int LockKpdNumber ();

		[Register ("readyFlag", "()I", "GetReadyFlagHandler:Android.OS.ISublcdManagerInvoker, Lantetor.Android")]
		int ReadyFlag ();

		/// <summary>
		/// RegisterEvent and UnregisterEvent share the signature (Ljava/lang/String;)Z: each takes
		/// one string and returns a Java boolean, marshalled to bool.
		/// </summary>
		[Register ("registerEvent", "(Ljava/lang/String;)Z", "GetRegisterEvent_Ljava_lang_String_Handler:Android.OS.ISublcdManagerInvoker, Lantetor.Android")]
		bool RegisterEvent (string p0);

		[Register ("setFont", "(Ljava/lang/String;)I", "GetSetFont_Ljava_lang_String_Handler:Android.OS.ISublcdManagerInvoker, Lantetor.Android")]
		int SetFont (string p0);

		[Register ("setFontColor", "(I)I", "GetSetFontColor_IHandler:Android.OS.ISublcdManagerInvoker, Lantetor.Android")]
		int SetFontColor (int p0);

		[Register ("setFontSize", "(I)I", "GetSetFontSize_IHandler:Android.OS.ISublcdManagerInvoker, Lantetor.Android")]
		int SetFontSize (int p0);

		/// <summary>
		/// The trailing V in (I)V means the Java method returns nothing, which makes this the only
		/// member declared void.
		/// </summary>
		[Register ("setIdleStyle", "(I)V", "GetSetIdleStyle_IHandler:Android.OS.ISublcdManagerInvoker, Lantetor.Android")]
		void SetIdleStyle (int p0);

		[Register ("switchTp", "(I)I", "GetSwitchTp_IHandler:Android.OS.ISublcdManagerInvoker, Lantetor.Android")]
		int SwitchTp (int p0);

		[Register ("switchTpGloveMode", "(I)I", "GetSwitchTpGloveMode_IHandler:Android.OS.ISublcdManagerInvoker, Lantetor.Android")]
		int SwitchTpGloveMode (int p0);

		[Register ("turnOffKpd", "()I", "GetTurnOffKpdHandler:Android.OS.ISublcdManagerInvoker, Lantetor.Android")]
		int TurnOffKpd ();

		[Register ("turnOnKpd", "()I", "GetTurnOnKpdHandler:Android.OS.ISublcdManagerInvoker, Lantetor.Android")]
		int TurnOnKpd ();

		[Register ("unlockKpdNumber", "()I", "GetUnlockKpdNumberHandler:Android.OS.ISublcdManagerInvoker, Lantetor.Android")]
		int UnlockKpdNumber ();

		[Register ("unregisterEvent", "(Ljava/lang/String;)Z", "GetUnregisterEvent_Ljava_lang_String_Handler:Android.OS.ISublcdManagerInvoker, Lantetor.Android")]
		bool UnregisterEvent (string p0);

		[Register ("updateBatteryChip", "()I", "GetUpdateBatteryChipHandler:Android.OS.ISublcdManagerInvoker, Lantetor.Android")]
		int UpdateBatteryChip ();
	}
}
