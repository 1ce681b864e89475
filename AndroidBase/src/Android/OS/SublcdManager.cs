/*
 * Exposes the Java class android.os.SublcdManager to C# as a peer object that holds a JNI handle
 * to a Java instance. Each Java method is served by three members. A public virtual wrapper packs
 * the arguments into JValue slots and calls Java through a cached method ID. A static n_ callback
 * is how Java reaches a managed override. A Get...Handler connector lazily builds and caches the
 * delegate for that callback. Every wrapper compares GetType() with ThresholdType to choose a
 * virtual or nonvirtual JNI call, so the Java class and managed subclasses agree on which
 * implementation runs.
 */
using System;
using Java.Interop;
using Android.Runtime;

namespace Android.OS {
	// Metadata.xml XPath class reference: path="/api/package[@name='android.os']/class[@name='SublcdManager']"
	[global::Android.Runtime.Register ("android/os/SublcdManager", DoNotGenerateAcw=true)]
	public class SublcdManager : global::Java.Lang.Object {

		/// <summary>
		/// Cache for the Java class reference. It starts at zero and is filled by the first read of
		/// class_ref. The new modifier hides the base class field of the same name, so this class
		/// keeps its own cache.
		/// </summary>
		internal new static nint java_class_handle;

		/// <summary>
		/// Resolves android/os/SublcdManager through JNIEnv.FindClass. The cache is passed by ref,
		/// so the lookup happens only while java_class_handle is still zero. Every method ID below
		/// is looked up against this class reference.
		/// </summary>
		internal static nint class_ref {
			get {
				return JNIEnv.FindClass ("android/os/SublcdManager", ref java_class_handle);
			}
		}

		/// <summary>
		/// Java class whose implementation the nonvirtual calls target when the managed object is a
		/// subclass. It is always the class of this binding, never the subclass's Java class.
		/// </summary>
		protected override nint ThresholdClass {
			get { return class_ref; }
		}

		/// <summary>
		/// Compared with GetType() in every wrapper. Equality means the object is exactly
		/// SublcdManager, so a plain virtual JNI call is used.
		/// </summary>
		protected override global::System.Type ThresholdType {
			get { return typeof (SublcdManager); }
		}

		/// <summary>
		/// Wraps an existing Java object instead of creating one. The transfer argument says
		/// whether this peer takes over the javaReference; for example, TransferLocalRef makes it
		/// responsible for releasing that local reference.
		/// </summary>
		protected SublcdManager (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

		/// <summary>
		/// Method ID of the Java constructor that takes a Context and an ISublcdManager. It is
		/// resolved on first use in the exact-type path and reused afterward.
		/// </summary>
		static IntPtr id_ctor_Landroid_content_Context_Landroid_os_ISublcdManager_;
		// Metadata.xml XPath constructor reference: path="/api/package[@name='android.os']/class[@name='SublcdManager']/constructor[@name='SublcdManager' and count(parameter)=2 and parameter[1][@type='android.content.Context'] and parameter[2][@type='android.os.ISublcdManager']]"
		[Register (".ctor", "(Landroid/content/Context;Landroid/os/ISublcdManager;)V", "")]
		public unsafe SublcdManager (global::Android.Content.Context context, global::Android.OS.ISublcdManager service) : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// The base call passes IntPtr.Zero, so a non-zero handle here means a Java instance is
			// already attached to this peer. Creating a second one would leave that instance
			// unlinked.
			if (((global::Java.Lang.Object) this).Handle != IntPtr.Zero)
				return;

			// Two slots, in the order of the JNI signature: Context, then ISublcdManager. Because
			// they are stack memory, they are valid only while this constructor runs.
			JValue* __args = stackalloc JValue [2];
			__args [0] = new JValue (context);
			__args [1] = new JValue (service);
			// A managed subclass needs an instance of its own Java peer class so that Java
			// overrides route back to C#. StartCreateInstance is therefore given the runtime type
			// and the signature string, not class_ref.
			if (GetType () != typeof (SublcdManager)) {
				// StartCreateInstance only allocates the object. The handle is stored first, so
				// the peer is linked before FinishCreateInstance runs the Java constructor with
				// the same arguments.
				SetHandle (
						JNIEnv.StartCreateInstance (GetType (), "(Landroid/content/Context;Landroid/os/ISublcdManager;)V", __args),
						JniHandleOwnership.TransferLocalRef);
				JNIEnv.FinishCreateInstance (((global::Java.Lang.Object) this).Handle, "(Landroid/content/Context;Landroid/os/ISublcdManager;)V", __args);
				// Returning here keeps the exact-type path below from allocating a second Java
				// instance.
				return;
			}

			// Exact SublcdManager: the constructor ID is resolved once against class_ref and then
			// kept in the static field.
			if (id_ctor_Landroid_content_Context_Landroid_os_ISublcdManager_ == IntPtr.Zero)
				id_ctor_Landroid_content_Context_Landroid_os_ISublcdManager_ = JNIEnv.GetMethodID (class_ref, "<init>", "(Landroid/content/Context;Landroid/os/ISublcdManager;)V");
			// TransferLocalRef hands the returned local reference to this peer, which takes over
			// releasing it.
			SetHandle (
					JNIEnv.StartCreateInstance (class_ref, id_ctor_Landroid_content_Context_Landroid_os_ISublcdManager_, __args),
					JniHandleOwnership.TransferLocalRef);
			// Runs the Java <init> on the allocated object. Until this returns, the Java object is
			// not constructed, so the wrapper methods need the constructor to have finished first.
			JNIEnv.FinishCreateInstance (((global::Java.Lang.Object) this).Handle, class_ref, id_ctor_Landroid_content_Context_Landroid_os_ISublcdManager_, __args);
		}

		/// <summary>
		/// Cached delegate for n_ClearArea. It stays null until the connector first runs and is
		/// reused after that.
		/// </summary>
		static Delegate cb_clearArea_Landroid_content_Context_IIIIZ;
#pragma warning disable 0169
		static Delegate GetClearArea_Landroid_content_Context_IIIIZHandler ()
		{
			// The cast fixes the native shape that Java calls, matching n_ClearArea: env and this
			// pointers, a Context reference, four ints and a boolean, returning int.
			if (cb_clearArea_Landroid_content_Context_IIIIZ == null)
				cb_clearArea_Landroid_content_Context_IIIIZ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPLIIIIZ_I) n_ClearArea_Landroid_content_Context_IIIIZ);
			return cb_clearArea_Landroid_content_Context_IIIIZ;
		}

		/// <summary>
		/// Entry point from Java when a Java caller invokes clearArea on an object whose managed
		/// type overrides ClearArea. It finds the managed peer for native__this and dispatches to
		/// the virtual method.
		/// </summary>
		static int n_ClearArea_Landroid_content_Context_IIIIZ (IntPtr jnienv, IntPtr native__this, IntPtr native_context, int x, int y, int width, int height, bool flushNow)
		{
			// DoNotTransfer is used because Java owns the references passed into a native method;
			// the peer only borrows them for this call.
			global::Android.OS.SublcdManager __this = global::Java.Lang.Object.GetObject<global::Android.OS.SublcdManager> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Android.Content.Context context = global::Java.Lang.Object.GetObject<global::Android.Content.Context> (native_context, JniHandleOwnership.DoNotTransfer);
			int __ret = __this.ClearArea (context, x, y, width, height, flushNow);
			return __ret;
		}
#pragma warning restore 0169

		/// <summary>
		/// Method ID for clearArea, descriptor (Landroid/content/Context;IIIIZ)I: a Context, four
		/// ints and a boolean, returning int.
		/// </summary>
		static IntPtr id_clearArea_Landroid_content_Context_IIIIZ;
		// Metadata.xml XPath method reference: path="/api/package[@name='android.os']/class[@name='SublcdManager']/method[@name='clearArea' and count(parameter)=6 and parameter[1][@type='android.content.Context'] and parameter[2][@type='int'] and parameter[3][@type='int'] and parameter[4][@type='int'] and parameter[5][@type='int'] and parameter[6][@type='boolean']]"
		[Register ("clearArea", "(Landroid/content/Context;IIIIZ)I", "GetClearArea_Landroid_content_Context_IIIIZHandler")]
		public virtual unsafe int ClearArea (global::Android.Content.Context context, int x, int y, int width, int height, bool flushNow)
		{
			// Looked up once against class_ref, then reused on later calls.
			if (id_clearArea_Landroid_content_Context_IIIIZ == IntPtr.Zero)
				id_clearArea_Landroid_content_Context_IIIIZ = JNIEnv.GetMethodID (class_ref, "clearArea", "(Landroid/content/Context;IIIIZ)I");
			// Arguments are matched to the descriptor by position only. Swapping slots 3 and 4
			// would pass width as height with no error.
			JValue* __args = stackalloc JValue [6];
			__args [0] = new JValue (context);
			__args [1] = new JValue (x);
			__args [2] = new JValue (y);
			__args [3] = new JValue (width);
			__args [4] = new JValue (height);
			__args [5] = new JValue (flushNow);
			int __ret;
			// An exact-type object gets a normal virtual call. For a managed subclass, a virtual
			// call would dispatch to the subclass's Java override, which calls n_ClearArea and
			// then the C# override; an override that calls base.ClearArea would then recurse
			// without end. The nonvirtual call instead runs SublcdManager's own Java code,
			// resolving the method ID against ThresholdClass on every call.
			if (GetType () == ThresholdType)
				__ret = JNIEnv.CallIntMethod (((global::Java.Lang.Object) this).Handle, id_clearArea_Landroid_content_Context_IIIIZ, __args);
			else
				__ret = JNIEnv.CallNonvirtualIntMethod (((global::Java.Lang.Object) this).Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "clearArea", "(Landroid/content/Context;IIIIZ)I"), __args);
			return __ret;
		}

		/// <summary>
		/// Delegate cache for the clearContentArea callback. The connector below builds it the
		/// first time it finds the field null.
		/// </summary>
		static Delegate cb_clearContentArea_Landroid_content_Context_Z;
#pragma warning disable 0169
		static Delegate GetClearContentArea_Landroid_content_Context_ZHandler ()
		{
			if (cb_clearContentArea_Landroid_content_Context_Z == null)
				cb_clearContentArea_Landroid_content_Context_Z = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPLZ_I) n_ClearContentArea_Landroid_content_Context_Z);
			return cb_clearContentArea_Landroid_content_Context_Z;
		}

		/// <summary>
		/// Java-to-C# path for clearContentArea. It resolves the peer and the Context, calls the
		/// virtual ClearContentArea, and returns its int to Java unchanged.
		/// </summary>
		static int n_ClearContentArea_Landroid_content_Context_Z (IntPtr jnienv, IntPtr native__this, IntPtr native_context, bool flushNow)
		{
			global::Android.OS.SublcdManager __this = global::Java.Lang.Object.GetObject<global::Android.OS.SublcdManager> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Android.Content.Context context = global::Java.Lang.Object.GetObject<global::Android.Content.Context> (native_context, JniHandleOwnership.DoNotTransfer);
			int __ret = __this.ClearContentArea (context, flushNow);
			return __ret;
		}
#pragma warning restore 0169

		/// <summary>
		/// Descriptor (Landroid/content/Context;Z)I. The Z is a Java boolean, so flushNow goes into
		/// slot 1 as a boolean JValue.
		/// </summary>
		static IntPtr id_clearContentArea_Landroid_content_Context_Z;
		// Metadata.xml XPath method reference: path="/api/package[@name='android.os']/class[@name='SublcdManager']/method[@name='clearContentArea' and count(parameter)=2 and parameter[1][@type='android.content.Context'] and parameter[2][@type='boolean']]"
		[Register ("clearContentArea", "(Landroid/content/Context;Z)I", "GetClearContentArea_Landroid_content_Context_ZHandler")]
		public virtual unsafe int ClearContentArea (global::Android.Content.Context context, bool flushNow)
		{
			if (id_clearContentArea_Landroid_content_Context_Z == IntPtr.Zero)
				id_clearContentArea_Landroid_content_Context_Z = JNIEnv.GetMethodID (class_ref, "clearContentArea", "(Landroid/content/Context;Z)I");
			JValue* __args = stackalloc JValue [2];
			__args [0] = new JValue (context);
			__args [1] = new JValue (flushNow);
			int __ret;
			// Same virtual/nonvirtual split as ClearArea, decided by whether GetType() equals
			// ThresholdType.
			if (GetType () == ThresholdType)
				__ret = JNIEnv.CallIntMethod (((global::Java.Lang.Object) this).Handle, id_clearContentArea_Landroid_content_Context_Z, __args);
			else
				__ret = JNIEnv.CallNonvirtualIntMethod (((global::Java.Lang.Object) this).Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "clearContentArea", "(Landroid/content/Context;Z)I"), __args);
			return __ret;
		}

		/// <summary>
		/// Delegate cache for the drawPicture callback, whose last native argument is an array
		/// reference rather than a value.
		/// </summary>
		static Delegate cb_drawPicture_Landroid_content_Context_IIIIarrayI;
#pragma warning disable 0169
		static Delegate GetDrawPicture_Landroid_content_Context_IIIIarrayIHandler ()
		{
			if (cb_drawPicture_Landroid_content_Context_IIIIarrayI == null)
				cb_drawPicture_Landroid_content_Context_IIIIarrayI = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPLIIIIL_I) n_DrawPicture_Landroid_content_Context_IIIIarrayI);
			return cb_drawPicture_Landroid_content_Context_IIIIarrayI;
		}

		/// <summary>
		/// Called from Java for a managed override of drawPicture. Besides the Context, it turns
		/// the Java int array into a managed int[] for the override to use.
		/// </summary>
		static int n_DrawPicture_Landroid_content_Context_IIIIarrayI (IntPtr jnienv, IntPtr native__this, IntPtr native_context, int x, int y, int w, int h, IntPtr native_data)
		{
			global::Android.OS.SublcdManager __this = global::Java.Lang.Object.GetObject<global::Android.OS.SublcdManager> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Android.Content.Context context = global::Java.Lang.Object.GetObject<global::Android.Content.Context> (native_context, JniHandleOwnership.DoNotTransfer);
			// GetArray builds a managed copy of the Java array. With DoNotTransfer, the Java
			// reference stays owned by the caller.
			int[] data = (int[]) JNIEnv.GetArray (native_data, JniHandleOwnership.DoNotTransfer, typeof (int));
			int __ret = __this.DrawPicture (context, x, y, w, h, data);
			// Writes the managed array back into the Java array after the override runs, so values
			// the override stored reach the Java caller. This is skipped when no managed array was
			// produced.
			if (data != null)
				JNIEnv.CopyArray (data, native_data);
			return __ret;
		}
#pragma warning restore 0169

		/// <summary>
		/// The descriptor ends in [I)I, so the last parameter is a Java int array, passed as a
		/// reference in slot 5.
		/// </summary>
		static IntPtr id_drawPicture_Landroid_content_Context_IIIIarrayI;
		// Metadata.xml XPath method reference: path="/api/package[@name='android.os']/class[@name='SublcdManager']/method[@name='drawPicture' and count(parameter)=6 and parameter[1][@type='android.content.Context'] and parameter[2][@type='int'] and parameter[3][@type='int'] and parameter[4][@type='int'] and parameter[5][@type='int'] and parameter[6][@type='int[]']]"
		[Register ("drawPicture", "(Landroid/content/Context;IIII[I)I", "GetDrawPicture_Landroid_content_Context_IIIIarrayIHandler")]
		public virtual unsafe int DrawPicture (global::Android.Content.Context context, int x, int y, int w, int h, int[] data)
		{
			if (id_drawPicture_Landroid_content_Context_IIIIarrayI == IntPtr.Zero)
				id_drawPicture_Landroid_content_Context_IIIIarrayI = JNIEnv.GetMethodID (class_ref, "drawPicture", "(Landroid/content/Context;IIII[I)I");
			// NewArray makes a Java int[] holding a copy of data. Java works on this copy, not on
			// the managed array.
			IntPtr native_data = JNIEnv.NewArray (data);
			try {
				JValue* __args = stackalloc JValue [6];
				__args [0] = new JValue (context);
				__args [1] = new JValue (x);
				__args [2] = new JValue (y);
				__args [3] = new JValue (w);
				__args [4] = new JValue (h);
				// The array travels as a JNI reference, unlike the four ints before it, which
				// travel by value.
				__args [5] = new JValue (native_data);
				int __ret;
				if (GetType () == ThresholdType)
					__ret = JNIEnv.CallIntMethod (((global::Java.Lang.Object) this).Handle, id_drawPicture_Landroid_content_Context_IIIIarrayI, __args);
				else
					__ret = JNIEnv.CallNonvirtualIntMethod (((global::Java.Lang.Object) this).Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "drawPicture", "(Landroid/content/Context;IIII[I)I"), __args);
				return __ret;
			} finally {
				if (data != null) {
					// Copies the Java array back into data, so writes made by the Java method are
					// visible to the caller. For example, with data = {1,2,3,4}, if Java sets
					// element 0 to 9, data reads {9,2,3,4} after the call.
					JNIEnv.CopyArray (native_data, data);
					// Releases the local reference created by NewArray. Local references are a
					// limited per-thread JNI resource.
					JNIEnv.DeleteLocalRef (native_data);
				}
			}
		}

		/// <summary>
		/// Delegate cache for the drawRectangle callback.
		/// </summary>
		static Delegate cb_drawRectangle_Landroid_content_Context_IIIII;
#pragma warning disable 0169
		static Delegate GetDrawRectangle_Landroid_content_Context_IIIIIHandler ()
		{
			if (cb_drawRectangle_Landroid_content_Context_IIIII == null)
				cb_drawRectangle_Landroid_content_Context_IIIII = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPLIIIII_I) n_DrawRectangle_Landroid_content_Context_IIIII);
			return cb_drawRectangle_Landroid_content_Context_IIIII;
		}

		/// <summary>
		/// Routes Java's drawRectangle on a managed subclass into the DrawRectangle override. All
		/// five ints, including color, pass through as plain values.
		/// </summary>
		static int n_DrawRectangle_Landroid_content_Context_IIIII (IntPtr jnienv, IntPtr native__this, IntPtr native_context, int x, int y, int w, int h, int color)
		{
			global::Android.OS.SublcdManager __this = global::Java.Lang.Object.GetObject<global::Android.OS.SublcdManager> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Android.Content.Context context = global::Java.Lang.Object.GetObject<global::Android.Content.Context> (native_context, JniHandleOwnership.DoNotTransfer);
			int __ret = __this.DrawRectangle (context, x, y, w, h, color);
			return __ret;
		}
#pragma warning restore 0169

		/// <summary>
		/// Descriptor (Landroid/content/Context;IIIII)I: one Context, then five ints, the fifth
		/// being color.
		/// </summary>
		static IntPtr id_drawRectangle_Landroid_content_Context_IIIII;
		// Metadata.xml XPath method reference: path="/api/package[@name='android.os']/class[@name='SublcdManager']/method[@name='drawRectangle' and count(parameter)=6 and parameter[1][@type='android.content.Context'] and parameter[2][@type='int'] and parameter[3][@type='int'] and parameter[4][@type='int'] and parameter[5][@type='int'] and parameter[6][@type='int']]"
		[Register ("drawRectangle", "(Landroid/content/Context;IIIII)I", "GetDrawRectangle_Landroid_content_Context_IIIIIHandler")]
		public virtual unsafe int DrawRectangle (global::Android.Content.Context context, int x, int y, int w, int h, int color)
		{
			if (id_drawRectangle_Landroid_content_Context_IIIII == IntPtr.Zero)
				id_drawRectangle_Landroid_content_Context_IIIII = JNIEnv.GetMethodID (class_ref, "drawRectangle", "(Landroid/content/Context;IIIII)I");
			// Six slots in the order context, x, y, w, h, color. The only reference is the
			// caller's Context, so this method creates nothing that needs releasing.
			JValue* __args = stackalloc JValue [6];
			__args [0] = new JValue (context);
			__args [1] = new JValue (x);
			__args [2] = new JValue (y);
			__args [3] = new JValue (w);
			__args [4] = new JValue (h);
			__args [5] = new JValue (color);
			int __ret;
			// Exact type calls virtually; a subclass calls SublcdManager's Java drawRectangle
			// nonvirtually, for the recursion reason given at ClearArea.
			if (GetType () == ThresholdType)
				__ret = JNIEnv.CallIntMethod (((global::Java.Lang.Object) this).Handle, id_drawRectangle_Landroid_content_Context_IIIII, __args);
			else
				__ret = JNIEnv.CallNonvirtualIntMethod (((global::Java.Lang.Object) this).Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "drawRectangle", "(Landroid/content/Context;IIIII)I"), __args);
			return __ret;
		}

		/// <summary>
		/// Delegate cache for the drawText callback, the longest native signature in this class.
		/// </summary>
		static Delegate cb_drawText_Landroid_content_Context_IIIIILjava_lang_String_III;
#pragma warning disable 0169
		static Delegate GetDrawText_Landroid_content_Context_IIIIILjava_lang_String_IIIHandler ()
		{
			if (cb_drawText_Landroid_content_Context_IIIIILjava_lang_String_III == null)
				cb_drawText_Landroid_content_Context_IIIIILjava_lang_String_III = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPLIIIIILIII_I) n_DrawText_Landroid_content_Context_IIIIILjava_lang_String_III);
			return cb_drawText_Landroid_content_Context_IIIIILjava_lang_String_III;
		}

		/// <summary>
		/// Java-to-C# entry for drawText. The Java string arrives as a reference and is turned into
		/// a managed string before the override sees it.
		/// </summary>
		static int n_DrawText_Landroid_content_Context_IIIIILjava_lang_String_III (IntPtr jnienv, IntPtr native__this, IntPtr native_context, int x, int y, int width, int height, int size, IntPtr native_s, int color, int al, int autoNewLine)
		{
			global::Android.OS.SublcdManager __this = global::Java.Lang.Object.GetObject<global::Android.OS.SublcdManager> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Android.Content.Context context = global::Java.Lang.Object.GetObject<global::Android.Content.Context> (native_context, JniHandleOwnership.DoNotTransfer);
			// GetString builds a managed string from the Java string. With DoNotTransfer, the Java
			// reference is left to its caller.
			string s = JNIEnv.GetString (native_s, JniHandleOwnership.DoNotTransfer);
			int __ret = __this.DrawText (context, x, y, width, height, size, s, color, al, autoNewLine);
			return __ret;
		}
#pragma warning restore 0169

		static IntPtr id_drawText_Landroid_content_Context_IIIIILjava_lang_String_III;
		// Metadata.xml XPath method reference: path="/api/package[@name='android.os']/class[@name='SublcdManager']/method[@name='drawText' and count(parameter)=10 and parameter[1][@type='android.content.Context'] and parameter[2][@type='int'] and parameter[3][@type='int'] and parameter[4][@type='int'] and parameter[5][@type='int'] and parameter[6][@type='int'] and parameter[7][@type='java.lang.String'] and parameter[8][@type='int'] and parameter[9][@type='int'] and parameter[10][@type='int']]"
		[Register ("drawText", "(Landroid/content/Context;IIIIILjava/lang/String;III)I", "GetDrawText_Landroid_content_Context_IIIIILjava_lang_String_IIIHandler")]
		public virtual unsafe int DrawText (global::Android.Content.Context context, int x, int y, int width, int height, int size, string s, int color, int al, int autoNewLine)
		{
			if (id_drawText_Landroid_content_Context_IIIIILjava_lang_String_III == IntPtr.Zero)
				id_drawText_Landroid_content_Context_IIIIILjava_lang_String_III = JNIEnv.GetMethodID (class_ref, "drawText", "(Landroid/content/Context;IIIIILjava/lang/String;III)I");
			// NewString creates a Java string holding s. This method owns its local reference and
			// must release it.
			IntPtr native_s = JNIEnv.NewString (s);
			try {
				// Ten slots. Slot 6 must hold native_s, the Java reference, not the managed
				// string.
				JValue* __args = stackalloc JValue [10];
				__args [0] = new JValue (context);
				__args [1] = new JValue (x);
				__args [2] = new JValue (y);
				__args [3] = new JValue (width);
				__args [4] = new JValue (height);
				__args [5] = new JValue (size);
				__args [6] = new JValue (native_s);
				__args [7] = new JValue (color);
				__args [8] = new JValue (al);
				__args [9] = new JValue (autoNewLine);
				int __ret;
				if (GetType () == ThresholdType)
					__ret = JNIEnv.CallIntMethod (((global::Java.Lang.Object) this).Handle, id_drawText_Landroid_content_Context_IIIIILjava_lang_String_III, __args);
				else
					__ret = JNIEnv.CallNonvirtualIntMethod (((global::Java.Lang.Object) this).Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "drawText", "(Landroid/content/Context;IIIIILjava/lang/String;III)I"), __args);
				return __ret;
			} finally {
				// Releases the Java string even when the call throws. Unlike DrawPicture, nothing
				// is copied back, since Java strings cannot be changed in place.
				JNIEnv.DeleteLocalRef (native_s);
			}
		}

		/// <summary>
		/// Delegate cache for the flush callback.
		/// </summary>
		static Delegate cb_flush_Landroid_content_Context_;
#pragma warning disable 0169
		static Delegate GetFlush_Landroid_content_Context_Handler ()
		{
			if (cb_flush_Landroid_content_Context_ == null)
				cb_flush_Landroid_content_Context_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_I) n_Flush_Landroid_content_Context_);
			return cb_flush_Landroid_content_Context_;
		}

		/// <summary>
		/// Entry from Java for flush on a managed subclass. It needs only the peer and the Context,
		/// and returns the override's int.
		/// </summary>
		static int n_Flush_Landroid_content_Context_ (IntPtr jnienv, IntPtr native__this, IntPtr native_context)
		{
			global::Android.OS.SublcdManager __this = global::Java.Lang.Object.GetObject<global::Android.OS.SublcdManager> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Android.Content.Context context = global::Java.Lang.Object.GetObject<global::Android.Content.Context> (native_context, JniHandleOwnership.DoNotTransfer);
			int __ret = __this.Flush (context);
			return __ret;
		}
#pragma warning restore 0169

		/// <summary>
		/// Descriptor (Landroid/content/Context;)I: Context only, int result.
		/// </summary>
		static IntPtr id_flush_Landroid_content_Context_;
		// Metadata.xml XPath method reference: path="/api/package[@name='android.os']/class[@name='SublcdManager']/method[@name='flush' and count(parameter)=1 and parameter[1][@type='android.content.Context']]"
		[Register ("flush", "(Landroid/content/Context;)I", "GetFlush_Landroid_content_Context_Handler")]
		public virtual unsafe int Flush (global::Android.Content.Context context)
		{
			if (id_flush_Landroid_content_Context_ == IntPtr.Zero)
				id_flush_Landroid_content_Context_ = JNIEnv.GetMethodID (class_ref, "flush", "(Landroid/content/Context;)I");
			// A single slot, holding the Context's JNI handle.
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (context);
			int __ret;
			if (GetType () == ThresholdType)
				__ret = JNIEnv.CallIntMethod (((global::Java.Lang.Object) this).Handle, id_flush_Landroid_content_Context_, __args);
			else
				__ret = JNIEnv.CallNonvirtualIntMethod (((global::Java.Lang.Object) this).Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "flush", "(Landroid/content/Context;)I"), __args);
			return __ret;
		}

		/// <summary>
		/// Delegate cache for the hideStatus callback. Its delegate type returns a boolean rather
		/// than an int.
		/// </summary>
		static Delegate cb_hideStatus_Landroid_content_Context_Z;
#pragma warning disable 0169
		static Delegate GetHideStatus_Landroid_content_Context_ZHandler ()
		{
			if (cb_hideStatus_Landroid_content_Context_Z == null)
				cb_hideStatus_Landroid_content_Context_Z = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPLZ_Z) n_HideStatus_Landroid_content_Context_Z);
			return cb_hideStatus_Landroid_content_Context_Z;
		}

		/// <summary>
		/// Returns a bool to Java, matching the Z at the end of the hideStatus descriptor.
		/// </summary>
		static bool n_HideStatus_Landroid_content_Context_Z (IntPtr jnienv, IntPtr native__this, IntPtr native_context, bool status)
		{
			global::Android.OS.SublcdManager __this = global::Java.Lang.Object.GetObject<global::Android.OS.SublcdManager> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Android.Content.Context context = global::Java.Lang.Object.GetObject<global::Android.Content.Context> (native_context, JniHandleOwnership.DoNotTransfer);
			bool __ret = __this.HideStatus (context, status);
			return __ret;
		}
#pragma warning restore 0169

		/// <summary>
		/// Descriptor (Landroid/content/Context;Z)Z: a boolean in and a boolean out.
		/// </summary>
		static IntPtr id_hideStatus_Landroid_content_Context_Z;
		// Metadata.xml XPath method reference: path="/api/package[@name='android.os']/class[@name='SublcdManager']/method[@name='hideStatus' and count(parameter)=2 and parameter[1][@type='android.content.Context'] and parameter[2][@type='boolean']]"
		[Register ("hideStatus", "(Landroid/content/Context;Z)Z", "GetHideStatus_Landroid_content_Context_ZHandler")]
		public virtual unsafe bool HideStatus (global::Android.Content.Context context, bool status)
		{
			if (id_hideStatus_Landroid_content_Context_Z == IntPtr.Zero)
				id_hideStatus_Landroid_content_Context_Z = JNIEnv.GetMethodID (class_ref, "hideStatus", "(Landroid/content/Context;Z)Z");
			JValue* __args = stackalloc JValue [2];
			__args [0] = new JValue (context);
			__args [1] = new JValue (status);
			bool __ret;
			// The Boolean call variants are used because the method's return type is Z. An Int
			// variant would not match this method ID's return type.
			if (GetType () == ThresholdType)
				__ret = JNIEnv.CallBooleanMethod (((global::Java.Lang.Object) this).Handle, id_hideStatus_Landroid_content_Context_Z, __args);
			else
				__ret = JNIEnv.CallNonvirtualBooleanMethod (((global::Java.Lang.Object) this).Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "hideStatus", "(Landroid/content/Context;Z)Z"), __args);
			return __ret;
		}

		/// <summary>
		/// Delegate cache for the registerEvent callback. It shares its delegate type with
		/// unregisterEvent, since both take only a Context and return a boolean.
		/// </summary>
		static Delegate cb_registerEvent_Landroid_content_Context_;
#pragma warning disable 0169
		static Delegate GetRegisterEvent_Landroid_content_Context_Handler ()
		{
			if (cb_registerEvent_Landroid_content_Context_ == null)
				cb_registerEvent_Landroid_content_Context_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_Z) n_RegisterEvent_Landroid_content_Context_);
			return cb_registerEvent_Landroid_content_Context_;
		}

		/// <summary>
		/// Java-to-C# path for registerEvent. The override's boolean result goes back to Java as
		/// is.
		/// </summary>
		static bool n_RegisterEvent_Landroid_content_Context_ (IntPtr jnienv, IntPtr native__this, IntPtr native_context)
		{
			global::Android.OS.SublcdManager __this = global::Java.Lang.Object.GetObject<global::Android.OS.SublcdManager> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Android.Content.Context context = global::Java.Lang.Object.GetObject<global::Android.Content.Context> (native_context, JniHandleOwnership.DoNotTransfer);
			bool __ret = __this.RegisterEvent (context);
			return __ret;
		}
#pragma warning restore 0169

		/// <summary>
		/// Descriptor (Landroid/content/Context;)Z: Context in, boolean out.
		/// </summary>
		static IntPtr id_registerEvent_Landroid_content_Context_;
		// Metadata.xml XPath method reference: path="/api/package[@name='android.os']/class[@name='SublcdManager']/method[@name='registerEvent' and count(parameter)=1 and parameter[1][@type='android.content.Context']]"
		[Register ("registerEvent", "(Landroid/content/Context;)Z", "GetRegisterEvent_Landroid_content_Context_Handler")]
		public virtual unsafe bool RegisterEvent (global::Android.Content.Context context)
		{
			if (id_registerEvent_Landroid_content_Context_ == IntPtr.Zero)
				id_registerEvent_Landroid_content_Context_ = JNIEnv.GetMethodID (class_ref, "registerEvent", "(Landroid/content/Context;)Z");
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (context);
			bool __ret;
			// The same threshold test decides between dispatching normally and calling
			// SublcdManager's own registerEvent.
			if (GetType () == ThresholdType)
				__ret = JNIEnv.CallBooleanMethod (((global::Java.Lang.Object) this).Handle, id_registerEvent_Landroid_content_Context_, __args);
			else
				__ret = JNIEnv.CallNonvirtualBooleanMethod (((global::Java.Lang.Object) this).Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "registerEvent", "(Landroid/content/Context;)Z"), __args);
			return __ret;
		}

		/// <summary>
		/// Delegate cache for the unregisterEvent callback.
		/// </summary>
		static Delegate cb_unregisterEvent_Landroid_content_Context_;
#pragma warning disable 0169
		static Delegate GetUnregisterEvent_Landroid_content_Context_Handler ()
		{
			if (cb_unregisterEvent_Landroid_content_Context_ == null)
				cb_unregisterEvent_Landroid_content_Context_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_Z) n_UnregisterEvent_Landroid_content_Context_);
			return cb_unregisterEvent_Landroid_content_Context_;
		}

		/// <summary>
		/// Java-to-C# path for unregisterEvent. It mirrors n_RegisterEvent apart from the managed
		/// method it calls.
		/// </summary>
		static bool n_UnregisterEvent_Landroid_content_Context_ (IntPtr jnienv, IntPtr native__this, IntPtr native_context)
		{
			global::Android.OS.SublcdManager __this = global::Java.Lang.Object.GetObject<global::Android.OS.SublcdManager> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Android.Content.Context context = global::Java.Lang.Object.GetObject<global::Android.Content.Context> (native_context, JniHandleOwnership.DoNotTransfer);
			bool __ret = __this.UnregisterEvent (context);
			return __ret;
		}
#pragma warning restore 0169

		/// <summary>
		/// Descriptor (Landroid/content/Context;)Z, the same shape as registerEvent but with its
		/// own cached method ID.
		/// </summary>
		static IntPtr id_unregisterEvent_Landroid_content_Context_;
		// Metadata.xml XPath method reference: path="/api/package[@name='android.os']/class[@name='SublcdManager']/method[@name='unregisterEvent' and count(parameter)=1 and parameter[1][@type='android.content.Context']]"
		[Register ("unregisterEvent", "(Landroid/content/Context;)Z", "GetUnregisterEvent_Landroid_content_Context_Handler")]
		public virtual unsafe bool UnregisterEvent (global::Android.Content.Context context)
		{
			if (id_unregisterEvent_Landroid_content_Context_ == IntPtr.Zero)
				id_unregisterEvent_Landroid_content_Context_ = JNIEnv.GetMethodID (class_ref, "unregisterEvent", "(Landroid/content/Context;)Z");
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (context);
			bool __ret;
			// Exact type calls virtually. A subclass calls the Java unregisterEvent of
			// SublcdManager nonvirtually, so a base call from a C# override does not loop back
			// into that override.
			if (GetType () == ThresholdType)
				__ret = JNIEnv.CallBooleanMethod (((global::Java.Lang.Object) this).Handle, id_unregisterEvent_Landroid_content_Context_, __args);
			else
				__ret = JNIEnv.CallNonvirtualBooleanMethod (((global::Java.Lang.Object) this).Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "unregisterEvent", "(Landroid/content/Context;)Z"), __args);
			return __ret;
		}

	}
}
