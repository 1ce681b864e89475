/*
 * Wraps Java objects of the EglBase$Context and RefCounted types for use from managed code, and
 * lets Java call managed implementations of them. Managed calls go through the invoker members,
 * which cache method IDs per instance and call across JNI. Java calls arrive at the static n_
 * methods, reached through the handler getters named in the interfaces' Register connectors. Each
 * n_ method looks up the managed peer and calls its interface member.
 */
using System;
using Android.Runtime;

namespace Org.Webrtc {
	[Register ("org/webrtc/EglBase$Context", DoNotGenerateAcw=true)]
	internal class IEglBaseContextInvoker : global::Java.Lang.Object, IEglBaseContext {

		IntPtr class_ref = java_class_ref;

		public static IEglBaseContext? GetObject (IntPtr handle, JniHandleOwnership transfer)
		{
			return global::Java.Lang.Object.GetObject<IEglBaseContext> (handle, transfer);
		}

		static IntPtr java_class_ref = JNIEnv.FindClass ("org/webrtc/EglBase$Context");

		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		protected override global::System.Type ThresholdType {
			get { return typeof (IEglBaseContextInvoker); }
		}

		IntPtr id_getNativeEglContext;

		public IEglBaseContextInvoker (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer) {}

		static Delegate? cb_getNativeEglContext;
#pragma warning disable 0169
		/// <summary>
		/// Builds the marshalling delegate on first request and caches it in a static, so every
		/// later registration reuses one delegate. The runtime finds this getter by the name
		/// written in the Register connector.
		/// </summary>
		static Delegate GetGetNativeEglContextHandler ()
		{
			if (cb_getNativeEglContext == null)
				cb_getNativeEglContext = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_J) n_GetNativeEglContext);
			return cb_getNativeEglContext;
		}

		static long n_GetNativeEglContext (IntPtr jnienv, IntPtr native__this)
		{
			// DoNotTransfer leaves the handle owned by the JNI caller. The ! asserts that a
			// managed peer exists for the object Java is calling into.
			var __this = global::Java.Lang.Object.GetObject<global::Org.Webrtc.IEglBaseContext> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			return __this.NativeEglContext;
		}
#pragma warning restore 0169

		public unsafe long NativeEglContext {
			[Register ("getNativeEglContext", "()J", "GetGetNativeEglContextHandler:Org.Webrtc.IEglBaseContextInvoker, PortSip.Android")]
			get {
				// The method ID is looked up once per instance; zero means not yet fetched.
				if (id_getNativeEglContext == IntPtr.Zero)
					id_getNativeEglContext = JNIEnv.GetMethodID (class_ref, "getNativeEglContext", "()J");
				try {
					return JNIEnv.CallLongMethod (Handle, id_getNativeEglContext);
				} finally {
				}
			}
		}

	}

	[Register ("org/webrtc/RefCounted", DoNotGenerateAcw=true)]
	internal class IRefCountedInvoker : global::Java.Lang.Object, IRefCounted {

		IntPtr class_ref = java_class_ref;

		public static IRefCounted? GetObject (IntPtr handle, JniHandleOwnership transfer)
		{
			return global::Java.Lang.Object.GetObject<IRefCounted> (handle, transfer);
		}

		static IntPtr java_class_ref = JNIEnv.FindClass ("org/webrtc/RefCounted");

		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		protected override global::System.Type ThresholdType {
			get { return typeof (IRefCountedInvoker); }
		}

		IntPtr id_release;
		IntPtr id_retain;

		public IRefCountedInvoker (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer) {}

		static Delegate? cb_release;
#pragma warning disable 0169
		static Delegate GetReleaseHandler ()
		{
			if (cb_release == null)
				cb_release = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_V) n_Release);
			return cb_release;
		}

		static void n_Release (IntPtr jnienv, IntPtr native__this)
		{
			var __this = global::Java.Lang.Object.GetObject<global::Org.Webrtc.IRefCounted> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			__this.Release ();
		}
#pragma warning restore 0169

		static Delegate? cb_retain;
#pragma warning disable 0169
		static Delegate GetRetainHandler ()
		{
			if (cb_retain == null)
				cb_retain = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_V) n_Retain);
			return cb_retain;
		}

		static void n_Retain (IntPtr jnienv, IntPtr native__this)
		{
			var __this = global::Java.Lang.Object.GetObject<global::Org.Webrtc.IRefCounted> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			__this.Retain ();
		}
#pragma warning restore 0169

		public unsafe void Release ()
		{
			if (id_release == IntPtr.Zero)
				id_release = JNIEnv.GetMethodID (class_ref, "release", "()V");
			try {

				// When this object is exactly the invoker, a normal virtual call lets Java
				// dispatch. For a managed subclass, the call is made non-virtually against
				// ThresholdClass, so it reaches the Java implementation rather than looping back
				// through a managed override.
				if (((object) this).GetType () == ThresholdType) {
					JNIEnv.CallVoidMethod  (((global::Java.Lang.Object) this).Handle, id_release);
					return;
				}

				JNIEnv.CallNonvirtualVoidMethod  (((global::Java.Lang.Object) this).Handle, ThresholdClass, id_release);
			} finally {
			}
		}

		public unsafe void Retain ()
		{
			if (id_retain == IntPtr.Zero)
				id_retain = JNIEnv.GetMethodID (class_ref, "retain", "()V");
			try {

				// Same dispatch choice as Release, for the retain method ID.
				if (((object) this).GetType () == ThresholdType) {
					JNIEnv.CallVoidMethod  (((global::Java.Lang.Object) this).Handle, id_retain);
					return;
				}

				JNIEnv.CallNonvirtualVoidMethod  (((global::Java.Lang.Object) this).Handle, ThresholdClass, id_retain);
			} finally {
			}
		}

	}
}
