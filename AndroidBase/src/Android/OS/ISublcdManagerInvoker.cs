/*
 * Lets managed code and a Java object implementing android/os/ISublcdManager call each other over
 * JNI. In the managed-to-Java direction, each public member looks up its Java method ID once per
 * instance on class_ref, packs the arguments into a stack-allocated JValue array in signature
 * order, calls through JNIEnv and converts the result. In the Java-to-managed direction, each
 * Get…Handler wraps a static n_ method in a cached delegate; that callback resolves the managed
 * ISublcdManager behind the JNI this pointer and forwards the converted arguments to it. The
 * constructor must pass Validate and create the global class_ref before any member runs, and
 * Dispose releases that reference. Strings and the int array cross as temporary Java local
 * references, which the managed-to-Java path deletes after each call.
 */
using Android.Runtime;
using Java.Interop;
using System;
using Java.Lang;

namespace Android.OS
{
    /// <summary>
    /// Binds this managed class to the Java name android/os/ISublcdManager; DoNotGenerateAcw=true
    /// keeps the build from emitting a Java callable wrapper, because this type only wraps Java
    /// instances that already exist.
    /// </summary>
    [global::Android.Runtime.Register ("android/os/ISublcdManager", DoNotGenerateAcw=true)]
    internal class ISublcdManagerInvoker : global::Java.Lang.Object, global::Android.OS.ISublcdManager {

        /// <summary>
        /// Global reference to the concrete runtime class of the wrapped object, not to the
        /// interface. Every GetMethodID call below resolves against it, so it has to be set in the
        /// constructor before any member runs, and it stays valid until Dispose clears it.
        /// </summary>
        IntPtr class_ref;

        /// <summary>
        /// Gives the base Java.Lang.Object the class reference captured in the constructor; after
        /// Dispose it returns IntPtr.Zero, because class_ref has been cleared by then.
        /// </summary>
        protected override IntPtr ThresholdClass {
            get { return class_ref; }
        }

        /// <summary>
        /// Reports this invoker type to the base class, paired with ThresholdClass above.
        /// </summary>
        protected override global::System.Type ThresholdType {
            get { return typeof (ISublcdManagerInvoker); }
        }
        /// <summary>
        /// Hides the base GetObject so callers receive the interface type directly. It defers to
        /// Java.Lang.Object.GetObject&lt;ISublcdManager&gt;, and transfer says whether ownership of
        /// the handle passes to the returned wrapper.
        /// </summary>
        public static new global::Android.OS.ISublcdManager? GetObject (IntPtr handle, JniHandleOwnership transfer)
        {
            return global::Java.Lang.Object.GetObject<global::Android.OS.ISublcdManager> (handle, transfer);
        }

        /// <summary>
        /// Used as the argument to the base constructor, so a handle of the wrong Java type is
        /// rejected before the base class takes it over or any invoker state exists. On success the
        /// handle is returned unchanged.
        /// </summary>
        static IntPtr Validate (IntPtr handle)
        {
            // The check is made against the interface class held in java_class_ref, so an instance
            // of any Java class that implements it passes. The exception message names the
            // handle's actual Java class so a failed cast is easy to diagnose.
            if (!JNIEnv.IsInstanceOf (handle, java_class_ref))
                throw new InvalidCastException (string.Format ("Unable to convert instance of type '{0}' to type '{1}'.",
                            JNIEnv.GetClassNameFromInstance (handle), "android.os.ISublcdManager"));
            return handle;
        }

        /// <summary>
        /// Releases the global class reference first and only then lets the base class dispose the
        /// wrapped object handle.
        /// </summary>
        protected override void Dispose (bool disposing)
        {
            // The zero check, together with the reset to IntPtr.Zero below, makes a second Dispose
            // skip DeleteGlobalRef rather than delete the same reference twice.
            if (this.class_ref != IntPtr.Zero)
                JNIEnv.DeleteGlobalRef (this.class_ref);
            this.class_ref = IntPtr.Zero;
            base.Dispose (disposing);
        }

        /// <summary>
        /// Validate runs inside the base-constructor argument, so a mismatched handle throws an
        /// InvalidCastException before ownership is applied according to transfer and before
        /// class_ref is created.
        /// </summary>
        public ISublcdManagerInvoker (IntPtr handle, JniHandleOwnership transfer) : base (Validate (handle), transfer)
        {
            // GetObjectClass returns a local reference to the concrete class of the wrapped
            // instance, so method IDs looked up on it find that class's own implementations.
            IntPtr local_ref = JNIEnv.GetObjectClass (((global::Java.Lang.Object) this).Handle);
            // A local reference stops being valid when the current JNI frame ends, while class_ref
            // must serve every later call, so the reference is promoted to a global one that lives
            // until Dispose.
            this.class_ref = JNIEnv.NewGlobalRef (local_ref);
            // After promotion the local reference is no longer needed; deleting it keeps it from
            // taking up a slot in the current frame.
            JNIEnv.DeleteLocalRef (local_ref);
        }

        /// <summary>
        /// Holds the delegate Java invokes for getCurrentPkgName. Because the field is static, one
        /// delegate is shared by all instances and stays reachable once it has been created.
        /// </summary>
        static Delegate? cb_getCurrentPkgName;
#pragma warning disable 0169
        /// <summary>
        /// On the first request this wraps n_GetCurrentPkgName with JNINativeWrapper.CreateDelegate
        /// and stores it; later requests return the stored delegate. Every other Get…Handler below
        /// follows the same pattern for its own n_ method.
        /// </summary>
        static Delegate GetGetCurrentPkgNameHandler ()
        {
            if (cb_getCurrentPkgName == null)
                cb_getCurrentPkgName = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_L) n_GetCurrentPkgName);
            return cb_getCurrentPkgName;
        }

        /// <summary>
        /// Java-to-managed path: resolves the managed object for native__this with DoNotTransfer,
        /// since the JNI caller still owns that reference. It then reads CurrentPkgName and returns
        /// it to Java as a new Java string made by NewString.
        /// </summary>
        static IntPtr n_GetCurrentPkgName (IntPtr jnienv, IntPtr native__this)
        {
            global::Android.OS.ISublcdManager __this = global::Java.Lang.Object.GetObject<global::Android.OS.ISublcdManager> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
            return JNIEnv.NewString (__this.CurrentPkgName);
        }
#pragma warning restore 0169

        /// <summary>
        /// Method ID cache for getCurrentPkgName. IntPtr.Zero means it has not been looked up yet,
        /// and each instance keeps its own cache because IDs come from its own class_ref.
        /// </summary>
        IntPtr id_getCurrentPkgName;
        /// <summary>
        /// Signature ()Ljava/lang/String; selects the Java method that takes no arguments and
        /// returns a string.
        /// </summary>
        public unsafe string? CurrentPkgName {
            get {
                if (id_getCurrentPkgName == IntPtr.Zero)
                    id_getCurrentPkgName = JNIEnv.GetMethodID (class_ref, "getCurrentPkgName", "()Ljava/lang/String;");
                // CallObjectMethod returns a local reference. TransferLocalRef hands ownership of
                // it to GetString, which converts it to a managed string and releases the
                // reference instead of leaving it to pile up.
                return JNIEnv.GetString (JNIEnv.CallObjectMethod  (((global::Java.Lang.Object) this).Handle, id_getCurrentPkgName), JniHandleOwnership.TransferLocalRef);
            }
        }

        static Delegate? cb_getHallStatus;
#pragma warning disable 0169
        static Delegate GetGetHallStatusHandler ()
        {
            if (cb_getHallStatus == null)
                cb_getHallStatus = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_I) n_GetHallStatus);
            return cb_getHallStatus;
        }

        /// <summary>
        /// The int from the managed HallStatus goes straight back to Java as the JNI result, since
        /// a primitive needs no conversion.
        /// </summary>
        static int n_GetHallStatus (IntPtr jnienv, IntPtr native__this)
        {
            global::Android.OS.ISublcdManager __this = global::Java.Lang.Object.GetObject<global::Android.OS.ISublcdManager> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
            return __this.HallStatus;
        }
#pragma warning restore 0169

        IntPtr id_getHallStatus;
        public unsafe int HallStatus {
            get {
                if (id_getHallStatus == IntPtr.Zero)
                    id_getHallStatus = JNIEnv.GetMethodID (class_ref, "getHallStatus", "()I");
                return JNIEnv.CallIntMethod (((global::Java.Lang.Object) this).Handle, id_getHallStatus);
            }
        }

        static Delegate? cb_back_Ljava_lang_String_;
#pragma warning disable 0169
        static Delegate GetBack_Ljava_lang_String_Handler ()
        {
            if (cb_back_Ljava_lang_String_ == null)
                cb_back_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_Z) n_Back_Ljava_lang_String_);
            return cb_back_Ljava_lang_String_;
        }

        /// <summary>
        /// Reads the incoming Java string with DoNotTransfer because the Java caller still owns
        /// native_p0, then returns the boolean result of the managed Back as the JNI result.
        /// </summary>
        static bool n_Back_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
        {
            global::Android.OS.ISublcdManager __this = global::Java.Lang.Object.GetObject<global::Android.OS.ISublcdManager> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
            string? p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer)!;
            bool __ret = __this.Back (p0);
            return __ret;
        }
#pragma warning restore 0169

        IntPtr id_back_Ljava_lang_String_;
        /// <summary>
        /// Signature (Ljava/lang/String;)Z: one string argument and a boolean result.
        /// </summary>
        public unsafe bool Back (string? p0)
        {
            if (id_back_Ljava_lang_String_ == IntPtr.Zero)
                id_back_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "back", "(Ljava/lang/String;)Z");
            // NewString makes a Java copy of p0 as a local reference. It has to exist for the
            // duration of the call and is deleted right after it, so repeated calls do not
            // accumulate local references.
            IntPtr native_p0 = JNIEnv.NewString (p0);
            // One JValue per Java parameter, allocated on the stack and released when the method
            // returns. The index order must follow the signature, because Java reads the arguments
            // by position.
            JValue* __args = stackalloc JValue [1];
            __args [0] = new JValue (native_p0);
            // The result is kept in __ret so that DeleteLocalRef can run after the call and before
            // the method returns.
            bool __ret = JNIEnv.CallBooleanMethod (((global::Java.Lang.Object) this).Handle, id_back_Ljava_lang_String_, __args);
            JNIEnv.DeleteLocalRef (native_p0);
            return __ret;
        }

        static Delegate? cb_backHome;
#pragma warning disable 0169
        static Delegate GetBackHomeHandler ()
        {
            if (cb_backHome == null)
                cb_backHome = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_Z) n_BackHome);
            return cb_backHome;
        }

        static bool n_BackHome (IntPtr jnienv, IntPtr native__this)
        {
            global::Android.OS.ISublcdManager __this = global::Java.Lang.Object.GetObject<global::Android.OS.ISublcdManager> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
            // Forwards the call with no arguments and returns the managed boolean result to Java.
            return __this.BackHome ();
        }
#pragma warning restore 0169

        IntPtr id_backHome;
        /// <summary>
        /// Signature ()Z takes no arguments, so the call goes directly to CallBooleanMethod with no
        /// JValue array.
        /// </summary>
        public unsafe bool BackHome ()
        {
            if (id_backHome == IntPtr.Zero)
                id_backHome = JNIEnv.GetMethodID (class_ref, "backHome", "()Z");
            return JNIEnv.CallBooleanMethod (((global::Java.Lang.Object) this).Handle, id_backHome);
        }

        static Delegate? cb_clearArea_IIIIZ;
#pragma warning disable 0169
        static Delegate GetClearArea_IIIIZHandler ()
        {
            if (cb_clearArea_IIIIZ == null)
                cb_clearArea_IIIIZ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPIIIIZ_I) n_ClearArea_IIIIZ);
            return cb_clearArea_IIIIZ;
        }

        /// <summary>
        /// The four ints and the boolean arrive as JNI primitives and are forwarded in the same
        /// order without conversion.
        /// </summary>
        static int n_ClearArea_IIIIZ (IntPtr jnienv, IntPtr native__this, int p0, int p1, int p2, int p3, bool p4)
        {
            global::Android.OS.ISublcdManager __this = global::Java.Lang.Object.GetObject<global::Android.OS.ISublcdManager> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
            return __this.ClearArea (p0, p1, p2, p3, p4);
        }
#pragma warning restore 0169

        IntPtr id_clearArea_IIIIZ;
        public unsafe int ClearArea (int p0, int p1, int p2, int p3, bool p4)
        {
            if (id_clearArea_IIIIZ == IntPtr.Zero)
                id_clearArea_IIIIZ = JNIEnv.GetMethodID (class_ref, "clearArea", "(IIIIZ)I");
            JValue* __args = stackalloc JValue [5];
            __args [0] = new JValue (p0);
            __args [1] = new JValue (p1);
            __args [2] = new JValue (p2);
            __args [3] = new JValue (p3);
            __args [4] = new JValue (p4);
            return JNIEnv.CallIntMethod (((global::Java.Lang.Object) this).Handle, id_clearArea_IIIIZ, __args);
        }

        static Delegate? cb_clearContentArea_Z;
#pragma warning disable 0169
        static Delegate GetClearContentArea_ZHandler ()
        {
            if (cb_clearContentArea_Z == null)
                cb_clearContentArea_Z = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPZ_I) n_ClearContentArea_Z);
            return cb_clearContentArea_Z;
        }

        static int n_ClearContentArea_Z (IntPtr jnienv, IntPtr native__this, bool p0)
        {
            global::Android.OS.ISublcdManager __this = global::Java.Lang.Object.GetObject<global::Android.OS.ISublcdManager> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
            return __this.ClearContentArea (p0);
        }
#pragma warning restore 0169

        IntPtr id_clearContentArea_Z;
        /// <summary>
        /// Even a single boolean goes through a one-element JValue array, because the
        /// argument-taking CallIntMethod overload expects a pointer to the arguments.
        /// </summary>
        public unsafe int ClearContentArea (bool p0)
        {
            if (id_clearContentArea_Z == IntPtr.Zero)
                id_clearContentArea_Z = JNIEnv.GetMethodID (class_ref, "clearContentArea", "(Z)I");
            JValue* __args = stackalloc JValue [1];
            __args [0] = new JValue (p0);
            return JNIEnv.CallIntMethod (((global::Java.Lang.Object) this).Handle, id_clearContentArea_Z, __args);
        }

        static Delegate? cb_drawPicture_IIIIarrayI;
#pragma warning disable 0169
        static Delegate GetDrawPicture_IIIIarrayIHandler ()
        {
            if (cb_drawPicture_IIIIarrayI == null)
                cb_drawPicture_IIIIarrayI = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPIIIIL_I) n_DrawPicture_IIIIarrayI);
            return cb_drawPicture_IIIIarrayI;
        }

        /// <summary>
        /// GetArray copies the Java int[] into a new managed array. After the managed DrawPicture
        /// returns, CopyArray writes any changes it made back into the Java array, so the Java
        /// caller sees them.
        /// </summary>
        static int n_DrawPicture_IIIIarrayI (IntPtr jnienv, IntPtr native__this, int p0, int p1, int p2, int p3, IntPtr native_p4)
        {
            global::Android.OS.ISublcdManager __this = global::Java.Lang.Object.GetObject<global::Android.OS.ISublcdManager> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
            int[]? p4 = (int[]?) JNIEnv.GetArray (native_p4, JniHandleOwnership.DoNotTransfer, typeof (int));
            int __ret = __this.DrawPicture (p0, p1, p2, p3, p4);
            // When p4 is null, nothing is copied back.
            if (p4 != null)
                JNIEnv.CopyArray (p4, native_p4);
            return __ret;
        }
#pragma warning restore 0169

        IntPtr id_drawPicture_IIIIarrayI;
        /// <summary>
        /// The int array crosses as a copy in both directions: NewArray builds a Java int[] from
        /// p4, the Java method may modify it, and CopyArray brings those contents back into p4
        /// after the call.
        /// </summary>
        public unsafe int DrawPicture (int p0, int p1, int p2, int p3, int[]? p4)
        {
            if (id_drawPicture_IIIIarrayI == IntPtr.Zero)
                id_drawPicture_IIIIarrayI = JNIEnv.GetMethodID (class_ref, "drawPicture", "(IIII[I)I");
            IntPtr native_p4 = JNIEnv.NewArray (p4);
            JValue* __args = stackalloc JValue [5];
            __args [0] = new JValue (p0);
            __args [1] = new JValue (p1);
            __args [2] = new JValue (p2);
            __args [3] = new JValue (p3);
            __args [4] = new JValue (native_p4);
            int __ret = JNIEnv.CallIntMethod (((global::Java.Lang.Object) this).Handle, id_drawPicture_IIIIarrayI, __args);
            // Copy-back and cleanup run only when p4 is not null, so the local reference from
            // NewArray is deleted only in that case.
            if (p4 != null) {
                // The copy-back comes before DeleteLocalRef, because the Java array can be read
                // only while the reference is still valid.
                JNIEnv.CopyArray (native_p4, p4);
                JNIEnv.DeleteLocalRef (native_p4);
            }
            return __ret;
        }

        static Delegate? cb_drawRectangle_IIIII;
#pragma warning disable 0169
        static Delegate GetDrawRectangle_IIIIIHandler ()
        {
            if (cb_drawRectangle_IIIII == null)
                cb_drawRectangle_IIIII = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPIIIII_I) n_DrawRectangle_IIIII);
            return cb_drawRectangle_IIIII;
        }

        static int n_DrawRectangle_IIIII (IntPtr jnienv, IntPtr native__this, int p0, int p1, int p2, int p3, int p4)
        {
            global::Android.OS.ISublcdManager __this = global::Java.Lang.Object.GetObject<global::Android.OS.ISublcdManager> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
            // The five ints from Java are passed through in order, and the managed int result
            // becomes the JNI result.
            return __this.DrawRectangle (p0, p1, p2, p3, p4);
        }
#pragma warning restore 0169

        IntPtr id_drawRectangle_IIIII;
        /// <summary>
        /// Signature (IIIII)I: five int arguments in slots 0 to 4, with the Java int result
        /// returned as is.
        /// </summary>
        public unsafe int DrawRectangle (int p0, int p1, int p2, int p3, int p4)
        {
            if (id_drawRectangle_IIIII == IntPtr.Zero)
                id_drawRectangle_IIIII = JNIEnv.GetMethodID (class_ref, "drawRectangle", "(IIIII)I");
            JValue* __args = stackalloc JValue [5];
            __args [0] = new JValue (p0);
            __args [1] = new JValue (p1);
            __args [2] = new JValue (p2);
            __args [3] = new JValue (p3);
            __args [4] = new JValue (p4);
            return JNIEnv.CallIntMethod (((global::Java.Lang.Object) this).Handle, id_drawRectangle_IIIII, __args);
        }

        static Delegate? cb_drawText_IIIIILjava_lang_String_III;
#pragma warning disable 0169
        static Delegate GetDrawText_IIIIILjava_lang_String_IIIHandler ()
        {
            if (cb_drawText_IIIIILjava_lang_String_III == null)
                cb_drawText_IIIIILjava_lang_String_III = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPIIIIILIII_I) n_DrawText_IIIIILjava_lang_String_III);
            return cb_drawText_IIIIILjava_lang_String_III;
        }

        /// <summary>
        /// Only the sixth argument needs converting. The Java string is read without taking
        /// ownership, and the eight ints pass through exactly as received.
        /// </summary>
        static int n_DrawText_IIIIILjava_lang_String_III (IntPtr jnienv, IntPtr native__this, int p0, int p1, int p2, int p3, int p4, IntPtr native_p5, int p6, int p7, int p8)
        {
            global::Android.OS.ISublcdManager __this = global::Java.Lang.Object.GetObject<global::Android.OS.ISublcdManager> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
            string? p5 = JNIEnv.GetString (native_p5, JniHandleOwnership.DoNotTransfer)!;
            return __this.DrawText (p0, p1, p2, p3, p4, p5, p6, p7, p8);
        }
#pragma warning restore 0169

        IntPtr id_drawText_IIIIILjava_lang_String_III;
        /// <summary>
        /// Packs nine arguments in the order of (IIIIILjava/lang/String;III)I: five ints in slots 0
        /// to 4, the string handle in slot 5 and three ints in slots 6 to 8. If the string were
        /// placed in another slot, Java would read a reference where it expects an int.
        /// </summary>
        public unsafe int DrawText (int p0, int p1, int p2, int p3, int p4, string? p5, int p6, int p7, int p8)
        {
            if (id_drawText_IIIIILjava_lang_String_III == IntPtr.Zero)
                id_drawText_IIIIILjava_lang_String_III = JNIEnv.GetMethodID (class_ref, "drawText", "(IIIIILjava/lang/String;III)I");
            IntPtr native_p5 = JNIEnv.NewString (p5);
            JValue* __args = stackalloc JValue [9];
            __args [0] = new JValue (p0);
            __args [1] = new JValue (p1);
            __args [2] = new JValue (p2);
            __args [3] = new JValue (p3);
            __args [4] = new JValue (p4);
            __args [5] = new JValue (native_p5);
            __args [6] = new JValue (p6);
            __args [7] = new JValue (p7);
            __args [8] = new JValue (p8);
            int __ret = JNIEnv.CallIntMethod (((global::Java.Lang.Object) this).Handle, id_drawText_IIIIILjava_lang_String_III, __args);
            // The string copy is needed only for the duration of the call, so it is deleted here,
            // after the result has been saved.
            JNIEnv.DeleteLocalRef (native_p5);
            return __ret;
        }

        static Delegate? cb_enterSleep;
#pragma warning disable 0169
        static Delegate GetEnterSleepHandler ()
        {
            if (cb_enterSleep == null)
                cb_enterSleep = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_I) n_EnterSleep);
            return cb_enterSleep;
        }

        /// <summary>
        /// Takes no arguments and returns the managed int to Java; n_ExitSleep and n_Flush below
        /// have the same shape.
        /// </summary>
        static int n_EnterSleep (IntPtr jnienv, IntPtr native__this)
        {
            global::Android.OS.ISublcdManager __this = global::Java.Lang.Object.GetObject<global::Android.OS.ISublcdManager> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
            return __this.EnterSleep ();
        }
#pragma warning restore 0169

        IntPtr id_enterSleep;
        /// <summary>
        /// Signature ()I, so CallIntMethod is called without an argument array.
        /// </summary>
        public unsafe int EnterSleep ()
        {
            if (id_enterSleep == IntPtr.Zero)
                id_enterSleep = JNIEnv.GetMethodID (class_ref, "enterSleep", "()I");
            return JNIEnv.CallIntMethod (((global::Java.Lang.Object) this).Handle, id_enterSleep);
        }

        static Delegate? cb_exitSleep;
#pragma warning disable 0169
        static Delegate GetExitSleepHandler ()
        {
            if (cb_exitSleep == null)
                cb_exitSleep = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_I) n_ExitSleep);
            return cb_exitSleep;
        }

        static int n_ExitSleep (IntPtr jnienv, IntPtr native__this)
        {
            global::Android.OS.ISublcdManager __this = global::Java.Lang.Object.GetObject<global::Android.OS.ISublcdManager> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
            return __this.ExitSleep ();
        }
#pragma warning restore 0169

        IntPtr id_exitSleep;
        public unsafe int ExitSleep ()
        {
            if (id_exitSleep == IntPtr.Zero)
                id_exitSleep = JNIEnv.GetMethodID (class_ref, "exitSleep", "()I");
            return JNIEnv.CallIntMethod (((global::Java.Lang.Object) this).Handle, id_exitSleep);
        }

        static Delegate? cb_flush;
#pragma warning disable 0169
        static Delegate GetFlushHandler ()
        {
            if (cb_flush == null)
                cb_flush = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_I) n_Flush);
            return cb_flush;
        }

        static int n_Flush (IntPtr jnienv, IntPtr native__this)
        {
            global::Android.OS.ISublcdManager __this = global::Java.Lang.Object.GetObject<global::Android.OS.ISublcdManager> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
            // Returns the int from the managed Flush to the Java caller as received.
            return __this.Flush ();
        }
#pragma warning restore 0169

        IntPtr id_flush;
        /// <summary>
        /// The method ID is looked up on class_ref, so it finds the flush implementation of the
        /// wrapped object's own class.
        /// </summary>
        public unsafe int Flush ()
        {
            if (id_flush == IntPtr.Zero)
                id_flush = JNIEnv.GetMethodID (class_ref, "flush", "()I");
            return JNIEnv.CallIntMethod (((global::Java.Lang.Object) this).Handle, id_flush);
        }

        static Delegate? cb_getSystemPermissions_Ljava_lang_String_;
#pragma warning disable 0169
        static Delegate GetGetSystemPermissions_Ljava_lang_String_Handler ()
        {
            if (cb_getSystemPermissions_Ljava_lang_String_ == null)
                cb_getSystemPermissions_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_Z) n_GetSystemPermissions_Ljava_lang_String_);
            return cb_getSystemPermissions_Ljava_lang_String_;
        }

        /// <summary>
        /// Same shape as the back callback: a Java string that is read without taking ownership,
        /// and a boolean result.
        /// </summary>
        static bool n_GetSystemPermissions_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
        {
            global::Android.OS.ISublcdManager __this = global::Java.Lang.Object.GetObject<global::Android.OS.ISublcdManager> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
            string? p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer)!;
            bool __ret = __this.GetSystemPermissions (p0);
            return __ret;
        }
#pragma warning restore 0169

        IntPtr id_getSystemPermissions_Ljava_lang_String_;
        /// <summary>
        /// Signature (Ljava/lang/String;)Z. The string-argument steps match those in Back: make a
        /// Java copy, call, save the result, delete the copy.
        /// </summary>
        public unsafe bool GetSystemPermissions (string? p0)
        {
            if (id_getSystemPermissions_Ljava_lang_String_ == IntPtr.Zero)
                id_getSystemPermissions_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "getSystemPermissions", "(Ljava/lang/String;)Z");
            IntPtr native_p0 = JNIEnv.NewString (p0);
            JValue* __args = stackalloc JValue [1];
            __args [0] = new JValue (native_p0);
            bool __ret = JNIEnv.CallBooleanMethod (((global::Java.Lang.Object) this).Handle, id_getSystemPermissions_Ljava_lang_String_, __args);
            JNIEnv.DeleteLocalRef (native_p0);
            return __ret;
        }

        static Delegate? cb_hideStatus_Z;
#pragma warning disable 0169
        static Delegate GetHideStatus_ZHandler ()
        {
            if (cb_hideStatus_Z == null)
                cb_hideStatus_Z = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPZ_Z) n_HideStatus_Z);
            return cb_hideStatus_Z;
        }

        /// <summary>
        /// Boolean in and boolean out, so nothing needs converting or releasing.
        /// </summary>
        static bool n_HideStatus_Z (IntPtr jnienv, IntPtr native__this, bool p0)
        {
            global::Android.OS.ISublcdManager __this = global::Java.Lang.Object.GetObject<global::Android.OS.ISublcdManager> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
            return __this.HideStatus (p0);
        }
#pragma warning restore 0169

        IntPtr id_hideStatus_Z;
        /// <summary>
        /// Signature (Z)Z: p0 fills slot 0, and CallBooleanMethod returns the Java boolean result.
        /// </summary>
        public unsafe bool HideStatus (bool p0)
        {
            if (id_hideStatus_Z == IntPtr.Zero)
                id_hideStatus_Z = JNIEnv.GetMethodID (class_ref, "hideStatus", "(Z)Z");
            JValue* __args = stackalloc JValue [1];
            __args [0] = new JValue (p0);
            return JNIEnv.CallBooleanMethod (((global::Java.Lang.Object) this).Handle, id_hideStatus_Z, __args);
        }

        static Delegate? cb_isScreenEnable_Ljava_lang_String_;
#pragma warning disable 0169
        static Delegate GetIsScreenEnable_Ljava_lang_String_Handler ()
        {
            if (cb_isScreenEnable_Ljava_lang_String_ == null)
                cb_isScreenEnable_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_Z) n_IsScreenEnable_Ljava_lang_String_);
            return cb_isScreenEnable_Ljava_lang_String_;
        }

        static bool n_IsScreenEnable_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
        {
            global::Android.OS.ISublcdManager __this = global::Java.Lang.Object.GetObject<global::Android.OS.ISublcdManager> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
            string? p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer)!;
            bool __ret = __this.IsScreenEnable (p0);
            return __ret;
        }
#pragma warning restore 0169

        IntPtr id_isScreenEnable_Ljava_lang_String_;
        /// <summary>
        /// Makes a Java copy of p0, calls with signature (Ljava/lang/String;)Z and deletes the copy
        /// before returning the boolean.
        /// </summary>
        public unsafe bool IsScreenEnable (string? p0)
        {
            if (id_isScreenEnable_Ljava_lang_String_ == IntPtr.Zero)
                id_isScreenEnable_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "isScreenEnable", "(Ljava/lang/String;)Z");
            IntPtr native_p0 = JNIEnv.NewString (p0);
            JValue* __args = stackalloc JValue [1];
            __args [0] = new JValue (native_p0);
            bool __ret = JNIEnv.CallBooleanMethod (((global::Java.Lang.Object) this).Handle, id_isScreenEnable_Ljava_lang_String_, __args);
            JNIEnv.DeleteLocalRef (native_p0);
            return __ret;
        }

        static Delegate? cb_lockKpdNumber;
#pragma warning disable 0169
        static Delegate GetLockKpdNumberHandler ()
        {
            if (cb_lockKpdNumber == null)
                cb_lockKpdNumber = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_I) n_LockKpdNumber);
            return cb_lockKpdNumber;
        }

        static int n_LockKpdNumber (IntPtr jnienv, IntPtr native__this)
        {
            global::Android.OS.ISublcdManager __this = global::Java.Lang.Object.GetObject<global::Android.OS.ISublcdManager> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
            // Returns the managed int result to Java unchanged; n_TurnOffKpd, n_TurnOnKpd and
            // n_UnlockKpdNumber have the same shape.
            return __this.LockKpdNumber ();
        }
#pragma warning restore 0169

        IntPtr id_lockKpdNumber;
        /// <summary>
        /// Signature ()I: no arguments, with the Java int returned without interpretation.
        /// </summary>
        public unsafe int LockKpdNumber ()
        {
            if (id_lockKpdNumber == IntPtr.Zero)
                id_lockKpdNumber = JNIEnv.GetMethodID (class_ref, "lockKpdNumber", "()I");
            return JNIEnv.CallIntMethod (((global::Java.Lang.Object) this).Handle, id_lockKpdNumber);
        }

        static Delegate? cb_readyFlag;
#pragma warning disable 0169
        static Delegate GetReadyFlagHandler ()
        {
            if (cb_readyFlag == null)
                cb_readyFlag = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_I) n_ReadyFlag);
            return cb_readyFlag;
        }

        static int n_ReadyFlag (IntPtr jnienv, IntPtr native__this)
        {
            global::Android.OS.ISublcdManager __this = global::Java.Lang.Object.GetObject<global::Android.OS.ISublcdManager> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
            return __this.ReadyFlag ();
        }
#pragma warning restore 0169

        IntPtr id_readyFlag;
        /// <summary>
        /// Calls readyFlag with no arguments and passes back the int result as received.
        /// </summary>
        public unsafe int ReadyFlag ()
        {
            if (id_readyFlag == IntPtr.Zero)
                id_readyFlag = JNIEnv.GetMethodID (class_ref, "readyFlag", "()I");
            return JNIEnv.CallIntMethod (((global::Java.Lang.Object) this).Handle, id_readyFlag);
        }

        static Delegate? cb_registerEvent_Ljava_lang_String_;
#pragma warning disable 0169
        static Delegate GetRegisterEvent_Ljava_lang_String_Handler ()
        {
            if (cb_registerEvent_Ljava_lang_String_ == null)
                cb_registerEvent_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_Z) n_RegisterEvent_Ljava_lang_String_);
            return cb_registerEvent_Ljava_lang_String_;
        }

        /// <summary>
        /// Reads the Java string without taking ownership and returns the boolean result of the
        /// managed RegisterEvent.
        /// </summary>
        static bool n_RegisterEvent_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
        {
            global::Android.OS.ISublcdManager __this = global::Java.Lang.Object.GetObject<global::Android.OS.ISublcdManager> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
            string? p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer)!;
            bool __ret = __this.RegisterEvent (p0);
            return __ret;
        }
#pragma warning restore 0169

        IntPtr id_registerEvent_Ljava_lang_String_;
        /// <summary>
        /// Passes p0 as a temporary Java string with signature (Ljava/lang/String;)Z;
        /// UnregisterEvent uses the same steps, so the two stay symmetric.
        /// </summary>
        public unsafe bool RegisterEvent (string? p0)
        {
            if (id_registerEvent_Ljava_lang_String_ == IntPtr.Zero)
                id_registerEvent_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "registerEvent", "(Ljava/lang/String;)Z");
            IntPtr native_p0 = JNIEnv.NewString (p0);
            JValue* __args = stackalloc JValue [1];
            __args [0] = new JValue (native_p0);
            bool __ret = JNIEnv.CallBooleanMethod (((global::Java.Lang.Object) this).Handle, id_registerEvent_Ljava_lang_String_, __args);
            JNIEnv.DeleteLocalRef (native_p0);
            return __ret;
        }

        static Delegate? cb_setFont_Ljava_lang_String_;
#pragma warning disable 0169
        static Delegate GetSetFont_Ljava_lang_String_Handler ()
        {
            if (cb_setFont_Ljava_lang_String_ == null)
                cb_setFont_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_I) n_SetFont_Ljava_lang_String_);
            return cb_setFont_Ljava_lang_String_;
        }

        /// <summary>
        /// Unlike the string callbacks that return a boolean, this returns the managed SetFont int
        /// directly, without an intermediate variable.
        /// </summary>
        static int n_SetFont_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
        {
            global::Android.OS.ISublcdManager __this = global::Java.Lang.Object.GetObject<global::Android.OS.ISublcdManager> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
            string? p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer)!;
            return __this.SetFont (p0);
        }
#pragma warning restore 0169

        IntPtr id_setFont_Ljava_lang_String_;
        /// <summary>
        /// Signature (Ljava/lang/String;)I. The result is held in __ret so that the local string
        /// reference can be deleted before the method returns.
        /// </summary>
        public unsafe int SetFont (string? p0)
        {
            if (id_setFont_Ljava_lang_String_ == IntPtr.Zero)
                id_setFont_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "setFont", "(Ljava/lang/String;)I");
            IntPtr native_p0 = JNIEnv.NewString (p0);
            JValue* __args = stackalloc JValue [1];
            __args [0] = new JValue (native_p0);
            int __ret = JNIEnv.CallIntMethod (((global::Java.Lang.Object) this).Handle, id_setFont_Ljava_lang_String_, __args);
            JNIEnv.DeleteLocalRef (native_p0);
            return __ret;
        }

        static Delegate? cb_setFontColor_I;
#pragma warning disable 0169
        static Delegate GetSetFontColor_IHandler ()
        {
            if (cb_setFontColor_I == null)
                cb_setFontColor_I = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPI_I) n_SetFontColor_I);
            return cb_setFontColor_I;
        }

        static int n_SetFontColor_I (IntPtr jnienv, IntPtr native__this, int p0)
        {
            global::Android.OS.ISublcdManager __this = global::Java.Lang.Object.GetObject<global::Android.OS.ISublcdManager> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
            return __this.SetFontColor (p0);
        }
#pragma warning restore 0169

        IntPtr id_setFontColor_I;
        /// <summary>
        /// Signature (I)I; p0 is passed as a raw 32-bit int with no conversion.
        /// </summary>
        public unsafe int SetFontColor (int p0)
        {
            if (id_setFontColor_I == IntPtr.Zero)
                id_setFontColor_I = JNIEnv.GetMethodID (class_ref, "setFontColor", "(I)I");
            JValue* __args = stackalloc JValue [1];
            __args [0] = new JValue (p0);
            return JNIEnv.CallIntMethod (((global::Java.Lang.Object) this).Handle, id_setFontColor_I, __args);
        }

        static Delegate? cb_setFontSize_I;
#pragma warning disable 0169
        static Delegate GetSetFontSize_IHandler ()
        {
            if (cb_setFontSize_I == null)
                cb_setFontSize_I = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPI_I) n_SetFontSize_I);
            return cb_setFontSize_I;
        }

        static int n_SetFontSize_I (IntPtr jnienv, IntPtr native__this, int p0)
        {
            global::Android.OS.ISublcdManager __this = global::Java.Lang.Object.GetObject<global::Android.OS.ISublcdManager> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
            return __this.SetFontSize (p0);
        }
#pragma warning restore 0169

        IntPtr id_setFontSize_I;
        /// <summary>
        /// Signature (I)I, with the same single-int pattern as SetFontColor.
        /// </summary>
        public unsafe int SetFontSize (int p0)
        {
            if (id_setFontSize_I == IntPtr.Zero)
                id_setFontSize_I = JNIEnv.GetMethodID (class_ref, "setFontSize", "(I)I");
            JValue* __args = stackalloc JValue [1];
            __args [0] = new JValue (p0);
            return JNIEnv.CallIntMethod (((global::Java.Lang.Object) this).Handle, id_setFontSize_I, __args);
        }

        static Delegate? cb_setIdleStyle_I;
#pragma warning disable 0169
        static Delegate GetSetIdleStyle_IHandler ()
        {
            if (cb_setIdleStyle_I == null)
                cb_setIdleStyle_I = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPI_V) n_SetIdleStyle_I);
            return cb_setIdleStyle_I;
        }

        /// <summary>
        /// The only callback here that returns nothing: it forwards p0 to the managed SetIdleStyle
        /// and hands no value back to Java.
        /// </summary>
        static void n_SetIdleStyle_I (IntPtr jnienv, IntPtr native__this, int p0)
        {
            global::Android.OS.ISublcdManager __this = global::Java.Lang.Object.GetObject<global::Android.OS.ISublcdManager> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
            __this.SetIdleStyle (p0);
        }
#pragma warning restore 0169

        IntPtr id_setIdleStyle_I;
        /// <summary>
        /// Signature (I)V. CallVoidMethod is used because the Java method returns no value, so
        /// there is no result to pass back.
        /// </summary>
        public unsafe void SetIdleStyle (int p0)
        {
            if (id_setIdleStyle_I == IntPtr.Zero)
                id_setIdleStyle_I = JNIEnv.GetMethodID (class_ref, "setIdleStyle", "(I)V");
            JValue* __args = stackalloc JValue [1];
            __args [0] = new JValue (p0);
            JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_setIdleStyle_I, __args);
        }

        static Delegate? cb_switchTp_I;
#pragma warning disable 0169
        static Delegate GetSwitchTp_IHandler ()
        {
            if (cb_switchTp_I == null)
                cb_switchTp_I = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPI_I) n_SwitchTp_I);
            return cb_switchTp_I;
        }

        static int n_SwitchTp_I (IntPtr jnienv, IntPtr native__this, int p0)
        {
            global::Android.OS.ISublcdManager __this = global::Java.Lang.Object.GetObject<global::Android.OS.ISublcdManager> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
            return __this.SwitchTp (p0);
        }
#pragma warning restore 0169

        IntPtr id_switchTp_I;
        /// <summary>
        /// Signature (I)I; p0 goes into slot 0 unchanged and the Java int result comes back as is.
        /// </summary>
        public unsafe int SwitchTp (int p0)
        {
            if (id_switchTp_I == IntPtr.Zero)
                id_switchTp_I = JNIEnv.GetMethodID (class_ref, "switchTp", "(I)I");
            JValue* __args = stackalloc JValue [1];
            __args [0] = new JValue (p0);
            return JNIEnv.CallIntMethod (((global::Java.Lang.Object) this).Handle, id_switchTp_I, __args);
        }

        static Delegate? cb_switchTpGloveMode_I;
#pragma warning disable 0169
        static Delegate GetSwitchTpGloveMode_IHandler ()
        {
            if (cb_switchTpGloveMode_I == null)
                cb_switchTpGloveMode_I = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPI_I) n_SwitchTpGloveMode_I);
            return cb_switchTpGloveMode_I;
        }

        static int n_SwitchTpGloveMode_I (IntPtr jnienv, IntPtr native__this, int p0)
        {
            global::Android.OS.ISublcdManager __this = global::Java.Lang.Object.GetObject<global::Android.OS.ISublcdManager> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
            return __this.SwitchTpGloveMode (p0);
        }
#pragma warning restore 0169

        IntPtr id_switchTpGloveMode_I;
        /// <summary>
        /// Signature (I)I, with the same single-int pattern as SwitchTp.
        /// </summary>
        public unsafe int SwitchTpGloveMode (int p0)
        {
            if (id_switchTpGloveMode_I == IntPtr.Zero)
                id_switchTpGloveMode_I = JNIEnv.GetMethodID (class_ref, "switchTpGloveMode", "(I)I");
            JValue* __args = stackalloc JValue [1];
            __args [0] = new JValue (p0);
            return JNIEnv.CallIntMethod (((global::Java.Lang.Object) this).Handle, id_switchTpGloveMode_I, __args);
        }

        static Delegate? cb_turnOffKpd;
#pragma warning disable 0169
        static Delegate GetTurnOffKpdHandler ()
        {
            if (cb_turnOffKpd == null)
                cb_turnOffKpd = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_I) n_TurnOffKpd);
            return cb_turnOffKpd;
        }

        static int n_TurnOffKpd (IntPtr jnienv, IntPtr native__this)
        {
            global::Android.OS.ISublcdManager __this = global::Java.Lang.Object.GetObject<global::Android.OS.ISublcdManager> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
            return __this.TurnOffKpd ();
        }
#pragma warning restore 0169

        IntPtr id_turnOffKpd;
        public unsafe int TurnOffKpd ()
        {
            if (id_turnOffKpd == IntPtr.Zero)
                id_turnOffKpd = JNIEnv.GetMethodID (class_ref, "turnOffKpd", "()I");
            return JNIEnv.CallIntMethod (((global::Java.Lang.Object) this).Handle, id_turnOffKpd);
        }

        static Delegate? cb_turnOnKpd;
#pragma warning disable 0169
        static Delegate GetTurnOnKpdHandler ()
        {
            if (cb_turnOnKpd == null)
                cb_turnOnKpd = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_I) n_TurnOnKpd);
            return cb_turnOnKpd;
        }

        static int n_TurnOnKpd (IntPtr jnienv, IntPtr native__this)
        {
            global::Android.OS.ISublcdManager __this = global::Java.Lang.Object.GetObject<global::Android.OS.ISublcdManager> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
            return __this.TurnOnKpd ();
        }
#pragma warning restore 0169

        IntPtr id_turnOnKpd;
        public unsafe int TurnOnKpd ()
        {
            if (id_turnOnKpd == IntPtr.Zero)
                id_turnOnKpd = JNIEnv.GetMethodID (class_ref, "turnOnKpd", "()I");
            return JNIEnv.CallIntMethod (((global::Java.Lang.Object) this).Handle, id_turnOnKpd);
        }

        static Delegate? cb_unlockKpdNumber;
#pragma warning disable 0169
        static Delegate GetUnlockKpdNumberHandler ()
        {
            if (cb_unlockKpdNumber == null)
                cb_unlockKpdNumber = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_I) n_UnlockKpdNumber);
            return cb_unlockKpdNumber;
        }

        static int n_UnlockKpdNumber (IntPtr jnienv, IntPtr native__this)
        {
            global::Android.OS.ISublcdManager __this = global::Java.Lang.Object.GetObject<global::Android.OS.ISublcdManager> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
            return __this.UnlockKpdNumber ();
        }
#pragma warning restore 0169

        IntPtr id_unlockKpdNumber;
        /// <summary>
        /// Signature ()I; the int returned by Java is passed back without interpretation.
        /// </summary>
        public unsafe int UnlockKpdNumber ()
        {
            if (id_unlockKpdNumber == IntPtr.Zero)
                id_unlockKpdNumber = JNIEnv.GetMethodID (class_ref, "unlockKpdNumber", "()I");
            return JNIEnv.CallIntMethod (((global::Java.Lang.Object) this).Handle, id_unlockKpdNumber);
        }

        static Delegate? cb_unregisterEvent_Ljava_lang_String_;
#pragma warning disable 0169
        static Delegate GetUnregisterEvent_Ljava_lang_String_Handler ()
        {
            if (cb_unregisterEvent_Ljava_lang_String_ == null)
                cb_unregisterEvent_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_Z) n_UnregisterEvent_Ljava_lang_String_);
            return cb_unregisterEvent_Ljava_lang_String_;
        }

        /// <summary>
        /// Mirrors the registerEvent callback: the string is read without taking ownership, and the
        /// managed boolean result is returned.
        /// </summary>
        static bool n_UnregisterEvent_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
        {
            global::Android.OS.ISublcdManager __this = global::Java.Lang.Object.GetObject<global::Android.OS.ISublcdManager> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
            string? p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer)!;
            bool __ret = __this.UnregisterEvent (p0);
            return __ret;
        }
#pragma warning restore 0169

        IntPtr id_unregisterEvent_Ljava_lang_String_;
        /// <summary>
        /// Mirror of RegisterEvent, using signature (Ljava/lang/String;)Z and deleting the Java
        /// string copy after the call.
        /// </summary>
        public unsafe bool UnregisterEvent (string? p0)
        {
            if (id_unregisterEvent_Ljava_lang_String_ == IntPtr.Zero)
                id_unregisterEvent_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "unregisterEvent", "(Ljava/lang/String;)Z");
            IntPtr native_p0 = JNIEnv.NewString (p0);
            JValue* __args = stackalloc JValue [1];
            __args [0] = new JValue (native_p0);
            bool __ret = JNIEnv.CallBooleanMethod (((global::Java.Lang.Object) this).Handle, id_unregisterEvent_Ljava_lang_String_, __args);
            JNIEnv.DeleteLocalRef (native_p0);
            return __ret;
        }

        static Delegate? cb_updateBatteryChip;
#pragma warning disable 0169
        static Delegate GetUpdateBatteryChipHandler ()
        {
            if (cb_updateBatteryChip == null)
                cb_updateBatteryChip = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_I) n_UpdateBatteryChip);
            return cb_updateBatteryChip;
        }

        static int n_UpdateBatteryChip (IntPtr jnienv, IntPtr native__this)
        {
            global::Android.OS.ISublcdManager __this = global::Java.Lang.Object.GetObject<global::Android.OS.ISublcdManager> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
            return __this.UpdateBatteryChip ();
        }
#pragma warning restore 0169

        IntPtr id_updateBatteryChip;
        /// <summary>
        /// Signature ()I, calling updateBatteryChip with no arguments and returning the Java int
        /// unchanged.
        /// </summary>
        public unsafe int UpdateBatteryChip ()
        {
            if (id_updateBatteryChip == IntPtr.Zero)
                id_updateBatteryChip = JNIEnv.GetMethodID (class_ref, "updateBatteryChip", "()I");
            return JNIEnv.CallIntMethod (((global::Java.Lang.Object) this).Handle, id_updateBatteryChip);
        }

        static Delegate? cb_asBinder;
#pragma warning disable 0169
        static Delegate GetAsBinderHandler ()
        {
            if (cb_asBinder == null)
                cb_asBinder = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_L) n_AsBinder);
            return cb_asBinder;
        }

        /// <summary>
        /// ToLocalJniHandle turns the managed IBinder returned by AsBinder into a JNI local
        /// reference, which Java receives as the method result.
        /// </summary>
        static IntPtr n_AsBinder (IntPtr jnienv, IntPtr native__this)
        {
            global::Android.OS.ISublcdManager __this = global::Java.Lang.Object.GetObject<global::Android.OS.ISublcdManager> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
            return JNIEnv.ToLocalJniHandle (__this.AsBinder ());
        }
#pragma warning restore 0169

        IntPtr id_asBinder;
        /// <summary>
        /// Signature ()Landroid/os/IBinder;. The returned local reference goes to GetObject with
        /// TransferLocalRef, which wraps it as a managed IBinder and takes over releasing the local
        /// reference.
        /// </summary>
        public unsafe global::Android.OS.IBinder? AsBinder ()
        {
            if (id_asBinder == IntPtr.Zero)
                id_asBinder = JNIEnv.GetMethodID (class_ref, "asBinder", "()Landroid/os/IBinder;");
            return global::Java.Lang.Object.GetObject<global::Android.OS.IBinder> (JNIEnv.CallObjectMethod (((global::Java.Lang.Object) this).Handle, id_asBinder), JniHandleOwnership.TransferLocalRef);
        }

        /// <summary>
        /// Reference to the android/os/ISublcdManager interface class, looked up once per type by
        /// FindClass. Validate tests handles against it, while method lookups use the per-instance
        /// class_ref instead.
        /// </summary>
        static IntPtr java_class_ref = JNIEnv.FindClass ("android/os/ISublcdManager");

    }
}
