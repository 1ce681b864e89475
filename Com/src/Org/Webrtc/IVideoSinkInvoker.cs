/*
 * Wraps a Java org/webrtc/VideoSink so managed code can hand it frames, and routes Java onFrame
 * calls to a managed implementation through the static handler named in the interface's Register
 * connector.
 */
using System;
using Android.Runtime;

namespace Org.Webrtc {
	[Register ("org/webrtc/VideoSink", DoNotGenerateAcw=true)]
	internal class IVideoSinkInvoker : global::Java.Lang.Object, IVideoSink {

		IntPtr class_ref = java_class_ref;

		public static IVideoSink? GetObject (IntPtr handle, JniHandleOwnership transfer)
		{
			return global::Java.Lang.Object.GetObject<IVideoSink> (handle, transfer);
		}

		static IntPtr java_class_ref = JNIEnv.FindClass ("org/webrtc/VideoSink");

		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		protected override global::System.Type ThresholdType {
			get { return typeof (IVideoSinkInvoker); }
		}

		IntPtr id_onFrame_Lorg_webrtc_VideoFrame_;

		public IVideoSinkInvoker (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer) {}

		static Delegate? cb_onFrame_Lorg_webrtc_VideoFrame_;
#pragma warning disable 0169
		static Delegate GetOnFrame_Lorg_webrtc_VideoFrame_Handler ()
		{
			if (cb_onFrame_Lorg_webrtc_VideoFrame_ == null)
				cb_onFrame_Lorg_webrtc_VideoFrame_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_OnFrame_Lorg_webrtc_VideoFrame_);
			return cb_onFrame_Lorg_webrtc_VideoFrame_;
		}

		static void n_OnFrame_Lorg_webrtc_VideoFrame_ (IntPtr jnienv, IntPtr native__this, IntPtr native_frame)
		{
			var __this = global::Java.Lang.Object.GetObject<global::Org.Webrtc.IVideoSink> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			// The frame handle stays owned by Java; a null handle yields a null frame, which the
			// interface allows.
			global::Org.Webrtc.VideoFrame? frame = global::Java.Lang.Object.GetObject<global::Org.Webrtc.VideoFrame> (native_frame, JniHandleOwnership.DoNotTransfer);
			__this.OnFrame (frame);
		}
#pragma warning restore 0169

		public unsafe void OnFrame (global::Org.Webrtc.VideoFrame? frame)
		{
			if (id_onFrame_Lorg_webrtc_VideoFrame_ == IntPtr.Zero)
				id_onFrame_Lorg_webrtc_VideoFrame_ = JNIEnv.GetMethodID (class_ref, "onFrame", "(Lorg/webrtc/VideoFrame;)V");
			// A local reference for the frame is created here and deleted in finally, so it is
			// freed even if the call throws.
			IntPtr native_frame = JNIEnv.ToLocalJniHandle (frame);
			try {
				JValue* __args = stackalloc JValue [1];
				__args [0] = new JValue (native_frame);
				JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_onFrame_Lorg_webrtc_VideoFrame_, __args);
			} finally {
				JNIEnv.DeleteLocalRef (native_frame);
				// Keeps the managed frame reachable until the Java call has finished, so its peer
				// cannot be collected while Java still uses the handle.
				global::System.GC.KeepAlive (frame);
			}
		}

	}
}
