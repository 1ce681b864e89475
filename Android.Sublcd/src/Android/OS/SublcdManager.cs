/*
 * Binds the Java class android/os/SublcdManager for managed code. Each public virtual method packs
 * its arguments into a JNI argument buffer and calls the Java method through the shared _members
 * cache, which resolves the class and method IDs from the name-and-signature strings. For managed
 * subclasses that override these methods, each static Get...Handler lazily builds a delegate
 * around the matching n_ method, which Java invokes. The n_ method turns raw JNI handles back into
 * managed objects and calls the virtual override. Temporary Java strings and arrays created for a
 * call are released in finally blocks.
 */
using System;
using Android.Content;
using Android.Runtime;
using Java.Interop;

namespace Android.OS
{
	/// <summary>
	/// DoNotGenerateAcw=true stops the build from generating a Java callable wrapper for this type,
	/// because it binds a Java class that already exists instead of defining a new one.
	/// </summary>
	[Register ("android/os/SublcdManager", DoNotGenerateAcw=true)]
	public class SublcdManager : global::Java.Lang.Object
	{
		/// <summary>
		/// One static XAPeerMembers per class caches the JNI class reference and the method IDs
		/// looked up by the __id strings below. All instances share it, so each Java method is
		/// resolved once and then reused.
		/// </summary>
		internal static readonly JniPeerMembers _members = new XAPeerMembers ("android/os/SublcdManager", typeof (SublcdManager));

		/// <summary>
		/// Raw JNI handle of the android/os/SublcdManager class, read from the cached peer type.
		/// </summary>
		internal static IntPtr class_ref {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		/// <summary>
		/// ThresholdClass and ThresholdType give the runtime this binding's Java class and managed
		/// type. The base Java.Lang.Object uses them to tell calls on this exact type apart from
		/// calls on managed subclasses.
		/// </summary>
		protected override IntPtr ThresholdClass {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		/// <summary>
		/// The runtime uses this constructor to wrap a Java object that already exists. The
		/// transfer argument says whether the new peer takes over the given reference or leaves it
		/// with the caller.
		/// </summary>
		protected SublcdManager (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}

		/// <summary>
		/// Creates a new Java SublcdManager. The base call starts with no handle so that the body
		/// can create the Java object itself.
		/// </summary>
		[Register (".ctor", "(Landroid/content/Context;Landroid/os/ISublcdManager;)V", "")]
		public unsafe SublcdManager (global::Android.Content.Context context, global::Android.OS.ISublcdManager service)
			: base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// The JNI constructor signature takes a Context and an ISublcdManager and returns
			// void.
			const string __id = "(Landroid/content/Context;Landroid/os/ISublcdManager;)V";

			// A non-zero handle here means the Java object already exists and this managed peer is
			// being attached to it. Creating a second Java instance would then be wrong, so the
			// body returns early.
			if (((global::Java.Lang.Object) this).Handle != IntPtr.Zero)
				return;

			// stackalloc keeps the two-slot buffer on the stack only for the duration of this
			// constructor, so no pointer into it may be kept afterwards.
			JniArgumentValue* __args = stackalloc JniArgumentValue [2];
			__args [0] = new JniArgumentValue ((context == null) ? IntPtr.Zero : ((global::Java.Lang.Object) context).Handle);
			// A null context or service is passed as a null JNI reference instead of failing here;
			// how null is handled is up to the Java constructor.
			__args [1] = new JniArgumentValue ((service == null) ? IntPtr.Zero : ((global::Java.Lang.Object) (object) service).Handle);
			// StartCreateInstance creates the Java object for the runtime type of this, which for
			// a managed subclass can differ from SublcdManager, and returns a local reference.
			var __r = _members.InstanceMethods.StartCreateInstance (__id, ((object) this).GetType (), __args);
			// TransferLocalRef hands that local reference over to this peer. After this line,
			// nothing else may delete __r.Handle.
			SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
			// Completes the creation started above with the same signature and arguments. It must
			// come after SetHandle so that the peer already has its handle.
			_members.InstanceMethods.FinishCreateInstance (__id, this, __args);
		}

		/// <summary>
		/// Cached delegate for Java-to-managed calls of clearArea. It stays null until the first
		/// handler request and is then reused.
		/// </summary>
		static Delegate cb_clearArea_Landroid_content_Context_IIIIZ;

		/// <summary>
		/// Reached through the handler name in the Register attribute when a managed subclass
		/// overrides ClearArea. In the Func type, the first two IntPtrs are the JNI environment and
		/// the Java this, followed by the context handle, four ints and a bool; the final int is
		/// the return type.
		/// </summary>
		static Delegate GetClearArea_Landroid_content_Context_IIIIZHandler ()
		{
			if (cb_clearArea_Landroid_content_Context_IIIIZ == null)
				cb_clearArea_Landroid_content_Context_IIIIZ = JNINativeWrapper.CreateDelegate (new Func<IntPtr, IntPtr, IntPtr, int, int, int, int, bool, int> (n_ClearArea_Landroid_content_Context_IIIIZ));
			return cb_clearArea_Landroid_content_Context_IIIIZ;
		}

		/// <summary>
		/// Entry point from Java. Handles are borrowed with DoNotTransfer because the Java caller
		/// still owns them. The call then goes through the virtual method, so a managed override is
		/// what runs.
		/// </summary>
		static int n_ClearArea_Landroid_content_Context_IIIIZ (IntPtr jnienv, IntPtr native__this, IntPtr native_context, int x, int y, int width, int height, bool flushNow)
		{
			var __this = global::Java.Lang.Object.GetObject<global::Android.OS.SublcdManager> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			var context = global::Java.Lang.Object.GetObject<global::Android.Content.Context> (native_context, JniHandleOwnership.DoNotTransfer);
			return __this.ClearArea (context, x, y, width, height, flushNow);
		}

		[Register ("clearArea", "(Landroid/content/Context;IIIIZ)I", "GetClearArea_Landroid_content_Context_IIIIZHandler")]
		public virtual unsafe int ClearArea (global::Android.Content.Context context, int x, int y, int width, int height, bool flushNow)
		{
			// The __id key is the method name, a dot, and the JNI signature. It must match the
			// Java method exactly, or _members will not find the method.
			const string __id = "clearArea.(Landroid/content/Context;IIIIZ)I";
			// The buffer size must equal the number of parameters in the signature, here six:
			// context, x, y, width, height and flushNow.
			JniArgumentValue* __args = stackalloc JniArgumentValue [6];
			__args [0] = new JniArgumentValue ((context == null) ? IntPtr.Zero : ((global::Java.Lang.Object) context).Handle);
			__args [1] = new JniArgumentValue (x);
			__args [2] = new JniArgumentValue (y);
			__args [3] = new JniArgumentValue (width);
			__args [4] = new JniArgumentValue (height);
			__args [5] = new JniArgumentValue (flushNow);
			// Calls clearArea on the Java object and returns its int result unchanged.
			return _members.InstanceMethods.InvokeVirtualInt32Method (__id, this, __args);
		}

		static Delegate cb_clearContentArea_Landroid_content_Context_Z;

		static Delegate GetClearContentArea_Landroid_content_Context_ZHandler ()
		{
			if (cb_clearContentArea_Landroid_content_Context_Z == null)
				cb_clearContentArea_Landroid_content_Context_Z = JNINativeWrapper.CreateDelegate (new Func<IntPtr, IntPtr, IntPtr, bool, int> (n_ClearContentArea_Landroid_content_Context_Z));
			return cb_clearContentArea_Landroid_content_Context_Z;
		}

		static int n_ClearContentArea_Landroid_content_Context_Z (IntPtr jnienv, IntPtr native__this, IntPtr native_context, bool flushNow)
		{
			var __this = global::Java.Lang.Object.GetObject<global::Android.OS.SublcdManager> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			var context = global::Java.Lang.Object.GetObject<global::Android.Content.Context> (native_context, JniHandleOwnership.DoNotTransfer);
			// Dispatches through the virtual ClearContentArea so that a managed subclass override
			// receives the call from Java.
			return __this.ClearContentArea (context, flushNow);
		}

		[Register ("clearContentArea", "(Landroid/content/Context;Z)I", "GetClearContentArea_Landroid_content_Context_ZHandler")]
		public virtual unsafe int ClearContentArea (global::Android.Content.Context context, bool flushNow)
		{
			const string __id = "clearContentArea.(Landroid/content/Context;Z)I";
			JniArgumentValue* __args = stackalloc JniArgumentValue [2];
			__args [0] = new JniArgumentValue ((context == null) ? IntPtr.Zero : ((global::Java.Lang.Object) context).Handle);
			__args [1] = new JniArgumentValue (flushNow);
			// Two arguments, the context handle and flushNow, match (Landroid/content/Context;Z)I.
			// The int result is passed back as is.
			return _members.InstanceMethods.InvokeVirtualInt32Method (__id, this, __args);
		}

		static Delegate cb_drawPicture_Landroid_content_Context_IIIIarrayI;

		static Delegate GetDrawPicture_Landroid_content_Context_IIIIarrayIHandler ()
		{
			if (cb_drawPicture_Landroid_content_Context_IIIIarrayI == null)
				cb_drawPicture_Landroid_content_Context_IIIIarrayI = JNINativeWrapper.CreateDelegate (new Func<IntPtr, IntPtr, IntPtr, int, int, int, int, IntPtr, int> (n_DrawPicture_Landroid_content_Context_IIIIarrayI));
			return cb_drawPicture_Landroid_content_Context_IIIIarrayI;
		}

		/// <summary>
		/// Java hands over its int array as native_data. GetArray copies it into a new managed
		/// int[] so the override can read it.
		/// </summary>
		static int n_DrawPicture_Landroid_content_Context_IIIIarrayI (IntPtr jnienv, IntPtr native__this, IntPtr native_context, int x, int y, int w, int h, IntPtr native_data)
		{
			var __this = global::Java.Lang.Object.GetObject<global::Android.OS.SublcdManager> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			var context = global::Java.Lang.Object.GetObject<global::Android.Content.Context> (native_context, JniHandleOwnership.DoNotTransfer);
			var data = (int[]) JNIEnv.GetArray (native_data, JniHandleOwnership.DoNotTransfer, typeof (int));
			int __ret = __this.DrawPicture (context, x, y, w, h, data);
			// Any changes the override made to data are copied back into the Java array so the
			// Java caller sees them. A null array skips this copy.
			if (data != null)
				JNIEnv.CopyArray (data, native_data);
			return __ret;
		}

		[Register ("drawPicture", "(Landroid/content/Context;IIII[I)I", "GetDrawPicture_Landroid_content_Context_IIIIarrayIHandler")]
		public virtual unsafe int DrawPicture (global::Android.Content.Context context, int x, int y, int w, int h, int[] data)
		{
			const string __id = "drawPicture.(Landroid/content/Context;IIII[I)I";
			// NewArray copies data into a new Java int array and returns a local reference. From
			// here on the two arrays are separate copies; for data = {1, 2, 3}, the Java method
			// receives its own three-element array.
			IntPtr native_data = JNIEnv.NewArray (data);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [6];
				__args [0] = new JniArgumentValue ((context == null) ? IntPtr.Zero : ((global::Java.Lang.Object) context).Handle);
				__args [1] = new JniArgumentValue (x);
				__args [2] = new JniArgumentValue (y);
				__args [3] = new JniArgumentValue (w);
				__args [4] = new JniArgumentValue (h);
				__args [5] = new JniArgumentValue (native_data);
				return _members.InstanceMethods.InvokeVirtualInt32Method (__id, this, __args);
			} finally {
				// Runs even when the call throws. Whatever the Java method wrote into its array is
				// copied back into data, and then the local reference is freed. When data is null,
				// both steps are skipped.
				if (data != null) {
					JNIEnv.CopyArray (native_data, data);
					JNIEnv.DeleteLocalRef (native_data);
				}
			}
		}

		static Delegate cb_drawRectangle_Landroid_content_Context_IIIII;

		static Delegate GetDrawRectangle_Landroid_content_Context_IIIIIHandler ()
		{
			if (cb_drawRectangle_Landroid_content_Context_IIIII == null)
				cb_drawRectangle_Landroid_content_Context_IIIII = JNINativeWrapper.CreateDelegate (new Func<IntPtr, IntPtr, IntPtr, int, int, int, int, int, int> (n_DrawRectangle_Landroid_content_Context_IIIII));
			return cb_drawRectangle_Landroid_content_Context_IIIII;
		}

		/// <summary>
		/// color arrives as a plain Java int and is passed through unchanged, as are x, y, w and h.
		/// </summary>
		static int n_DrawRectangle_Landroid_content_Context_IIIII (IntPtr jnienv, IntPtr native__this, IntPtr native_context, int x, int y, int w, int h, int color)
		{
			var __this = global::Java.Lang.Object.GetObject<global::Android.OS.SublcdManager> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			var context = global::Java.Lang.Object.GetObject<global::Android.Content.Context> (native_context, JniHandleOwnership.DoNotTransfer);
			return __this.DrawRectangle (context, x, y, w, h, color);
		}

		[Register ("drawRectangle", "(Landroid/content/Context;IIIII)I", "GetDrawRectangle_Landroid_content_Context_IIIIIHandler")]
		public virtual unsafe int DrawRectangle (global::Android.Content.Context context, int x, int y, int w, int h, int color)
		{
			const string __id = "drawRectangle.(Landroid/content/Context;IIIII)I";
			JniArgumentValue* __args = stackalloc JniArgumentValue [6];
			__args [0] = new JniArgumentValue ((context == null) ? IntPtr.Zero : ((global::Java.Lang.Object) context).Handle);
			__args [1] = new JniArgumentValue (x);
			__args [2] = new JniArgumentValue (y);
			__args [3] = new JniArgumentValue (w);
			__args [4] = new JniArgumentValue (h);
			__args [5] = new JniArgumentValue (color);
			return _members.InstanceMethods.InvokeVirtualInt32Method (__id, this, __args);
		}

		static Delegate cb_drawText_Landroid_content_Context_IIIIILjava_lang_String_III;

		static Delegate GetDrawText_Landroid_content_Context_IIIIILjava_lang_String_IIIHandler ()
		{
			if (cb_drawText_Landroid_content_Context_IIIIILjava_lang_String_III == null)
				cb_drawText_Landroid_content_Context_IIIIILjava_lang_String_III = JNINativeWrapper.CreateDelegate (new Func<IntPtr, IntPtr, IntPtr, int, int, int, int, int, IntPtr, int, int, int, int> (n_DrawText_Landroid_content_Context_IIIIILjava_lang_String_III));
			return cb_drawText_Landroid_content_Context_IIIIILjava_lang_String_III;
		}

		/// <summary>
		/// Works like the other n_ methods but also converts the Java string handle into a managed
		/// string before calling the override. The handle itself stays owned by Java.
		/// </summary>
		static int n_DrawText_Landroid_content_Context_IIIIILjava_lang_String_III (IntPtr jnienv, IntPtr native__this, IntPtr native_context, int x, int y, int width, int height, int size, IntPtr native_s, int color, int al, int autoNewLine)
		{
			var __this = global::Java.Lang.Object.GetObject<global::Android.OS.SublcdManager> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			var context = global::Java.Lang.Object.GetObject<global::Android.Content.Context> (native_context, JniHandleOwnership.DoNotTransfer);
			var s = JNIEnv.GetString (native_s, JniHandleOwnership.DoNotTransfer);
			return __this.DrawText (context, x, y, width, height, size, s, color, al, autoNewLine);
		}

		[Register ("drawText", "(Landroid/content/Context;IIIIILjava/lang/String;III)I", "GetDrawText_Landroid_content_Context_IIIIILjava_lang_String_IIIHandler")]
		public virtual unsafe int DrawText (global::Android.Content.Context context, int x, int y, int width, int height, int size, string s, int color, int al, int autoNewLine)
		{
			const string __id = "drawText.(Landroid/content/Context;IIIIILjava/lang/String;III)I";
			// NewString makes a Java string local reference from s. The finally block deletes it,
			// so repeated draws do not accumulate local references.
			IntPtr native_s = JNIEnv.NewString (s);
			try {
				// Ten slots hold the context, five ints, the string reference at index 6, and then
				// color, al and autoNewLine, in the order the signature gives.
				JniArgumentValue* __args = stackalloc JniArgumentValue [10];
				__args [0] = new JniArgumentValue ((context == null) ? IntPtr.Zero : ((global::Java.Lang.Object) context).Handle);
				__args [1] = new JniArgumentValue (x);
				__args [2] = new JniArgumentValue (y);
				__args [3] = new JniArgumentValue (width);
				__args [4] = new JniArgumentValue (height);
				__args [5] = new JniArgumentValue (size);
				__args [6] = new JniArgumentValue (native_s);
				__args [7] = new JniArgumentValue (color);
				__args [8] = new JniArgumentValue (al);
				__args [9] = new JniArgumentValue (autoNewLine);
				return _members.InstanceMethods.InvokeVirtualInt32Method (__id, this, __args);
			} finally {
				JNIEnv.DeleteLocalRef (native_s);
			}
		}

		/// <summary>
		/// Flush takes only a context, so its delegate type carries just the JNI environment, this,
		/// the context handle and the int result.
		/// </summary>
		static Delegate cb_flush_Landroid_content_Context_;

		static Delegate GetFlush_Landroid_content_Context_Handler ()
		{
			if (cb_flush_Landroid_content_Context_ == null)
				cb_flush_Landroid_content_Context_ = JNINativeWrapper.CreateDelegate (new Func<IntPtr, IntPtr, IntPtr, int> (n_Flush_Landroid_content_Context_));
			return cb_flush_Landroid_content_Context_;
		}

		static int n_Flush_Landroid_content_Context_ (IntPtr jnienv, IntPtr native__this, IntPtr native_context)
		{
			var __this = global::Java.Lang.Object.GetObject<global::Android.OS.SublcdManager> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			var context = global::Java.Lang.Object.GetObject<global::Android.Content.Context> (native_context, JniHandleOwnership.DoNotTransfer);
			return __this.Flush (context);
		}

		[Register ("flush", "(Landroid/content/Context;)I", "GetFlush_Landroid_content_Context_Handler")]
		public virtual unsafe int Flush (global::Android.Content.Context context)
		{
			const string __id = "flush.(Landroid/content/Context;)I";
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			__args [0] = new JniArgumentValue ((context == null) ? IntPtr.Zero : ((global::Java.Lang.Object) context).Handle);
			// A single slot holds the context handle, which is null when context is null.
			return _members.InstanceMethods.InvokeVirtualInt32Method (__id, this, __args);
		}

		static Delegate cb_hideStatus_Landroid_content_Context_Z;

		static Delegate GetHideStatus_Landroid_content_Context_ZHandler ()
		{
			if (cb_hideStatus_Landroid_content_Context_Z == null)
				cb_hideStatus_Landroid_content_Context_Z = JNINativeWrapper.CreateDelegate (new Func<IntPtr, IntPtr, IntPtr, bool, bool> (n_HideStatus_Landroid_content_Context_Z));
			return cb_hideStatus_Landroid_content_Context_Z;
		}

		/// <summary>
		/// Uses bool in both directions: status arrives as a JNI boolean already converted to bool,
		/// and the override's bool goes back as the Java return value.
		/// </summary>
		static bool n_HideStatus_Landroid_content_Context_Z (IntPtr jnienv, IntPtr native__this, IntPtr native_context, bool status)
		{
			var __this = global::Java.Lang.Object.GetObject<global::Android.OS.SublcdManager> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			var context = global::Java.Lang.Object.GetObject<global::Android.Content.Context> (native_context, JniHandleOwnership.DoNotTransfer);
			return __this.HideStatus (context, status);
		}

		[Register ("hideStatus", "(Landroid/content/Context;Z)Z", "GetHideStatus_Landroid_content_Context_ZHandler")]
		public virtual unsafe bool HideStatus (global::Android.Content.Context context, bool status)
		{
			const string __id = "hideStatus.(Landroid/content/Context;Z)Z";
			JniArgumentValue* __args = stackalloc JniArgumentValue [2];
			__args [0] = new JniArgumentValue ((context == null) ? IntPtr.Zero : ((global::Java.Lang.Object) context).Handle);
			__args [1] = new JniArgumentValue (status);
			// InvokeVirtualBooleanMethod is used because the signature ends in Z, a Java boolean
			// return.
			return _members.InstanceMethods.InvokeVirtualBooleanMethod (__id, this, __args);
		}

		static Delegate cb_registerEvent_Landroid_content_Context_;

		static Delegate GetRegisterEvent_Landroid_content_Context_Handler ()
		{
			if (cb_registerEvent_Landroid_content_Context_ == null)
				cb_registerEvent_Landroid_content_Context_ = JNINativeWrapper.CreateDelegate (new Func<IntPtr, IntPtr, IntPtr, bool> (n_RegisterEvent_Landroid_content_Context_));
			return cb_registerEvent_Landroid_content_Context_;
		}

		/// <summary>
		/// registerEvent receives only a context from Java, so this callback converts that one
		/// handle and returns the override's bool.
		/// </summary>
		static bool n_RegisterEvent_Landroid_content_Context_ (IntPtr jnienv, IntPtr native__this, IntPtr native_context)
		{
			var __this = global::Java.Lang.Object.GetObject<global::Android.OS.SublcdManager> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			var context = global::Java.Lang.Object.GetObject<global::Android.Content.Context> (native_context, JniHandleOwnership.DoNotTransfer);
			return __this.RegisterEvent (context);
		}

		[Register ("registerEvent", "(Landroid/content/Context;)Z", "GetRegisterEvent_Landroid_content_Context_Handler")]
		public virtual unsafe bool RegisterEvent (global::Android.Content.Context context)
		{
			const string __id = "registerEvent.(Landroid/content/Context;)Z";
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			__args [0] = new JniArgumentValue ((context == null) ? IntPtr.Zero : ((global::Java.Lang.Object) context).Handle);
			// Passes the context handle alone and returns the Java boolean result as a managed
			// bool.
			return _members.InstanceMethods.InvokeVirtualBooleanMethod (__id, this, __args);
		}

		static Delegate cb_unregisterEvent_Landroid_content_Context_;

		static Delegate GetUnregisterEvent_Landroid_content_Context_Handler ()
		{
			if (cb_unregisterEvent_Landroid_content_Context_ == null)
				cb_unregisterEvent_Landroid_content_Context_ = JNINativeWrapper.CreateDelegate (new Func<IntPtr, IntPtr, IntPtr, bool> (n_UnregisterEvent_Landroid_content_Context_));
			return cb_unregisterEvent_Landroid_content_Context_;
		}

		static bool n_UnregisterEvent_Landroid_content_Context_ (IntPtr jnienv, IntPtr native__this, IntPtr native_context)
		{
			var __this = global::Java.Lang.Object.GetObject<global::Android.OS.SublcdManager> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			var context = global::Java.Lang.Object.GetObject<global::Android.Content.Context> (native_context, JniHandleOwnership.DoNotTransfer);
			// Same shape as the registerEvent callback: one borrowed context handle in, one bool
			// out.
			return __this.UnregisterEvent (context);
		}

		[Register ("unregisterEvent", "(Landroid/content/Context;)Z", "GetUnregisterEvent_Landroid_content_Context_Handler")]
		public virtual unsafe bool UnregisterEvent (global::Android.Content.Context context)
		{
			const string __id = "unregisterEvent.(Landroid/content/Context;)Z";
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			__args [0] = new JniArgumentValue ((context == null) ? IntPtr.Zero : ((global::Java.Lang.Object) context).Handle);
			// unregisterEvent has the same argument and return types as registerEvent and differs
			// only in the Java method it names.
			return _members.InstanceMethods.InvokeVirtualBooleanMethod (__id, this, __args);
		}
	}
}
