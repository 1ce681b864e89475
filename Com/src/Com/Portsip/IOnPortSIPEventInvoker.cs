/*
 * Wraps a Java object implementing com/portsip/OnPortSIPEvent so managed code can invoke its
 * callbacks. Each method converts its arguments to JNI values, calls the Java method on the
 * wrapped handle, then releases what it created. Every method keeps the same order: fetch and
 * cache the method ID on first use, create local references for strings, byte arrays or the device
 * set, call, then delete those references. Primitives go straight into JValue. The class reference
 * is found once for the type and copied into each instance, while method IDs are cached per
 * instance, so every new invoker repeats each lookup once.
 */
using System;
using System.Collections.Generic;
using Android.Runtime;

namespace Com.Portsip {
	/// <summary>
	/// DoNotGenerateAcw means no Java callable wrapper is produced for this class. It only wraps
	/// existing Java objects, and the registered Java name binds it to the interface.
	/// </summary>
	[Register ("com/portsip/OnPortSIPEvent", DoNotGenerateAcw=true)]
	internal class IOnPortSIPEventInvoker : global::Java.Lang.Object, IOnPortSIPEvent {

		/// <summary>
		/// Instance copy of the static class reference. Type initialisation finishes before any
		/// instance field initialiser runs, so the static value is already set here.
		/// </summary>
		IntPtr class_ref = java_class_ref;

		/// <summary>
		/// Returns the managed peer for a JNI handle. transfer says whether this call takes over
		/// the reference it was given or leaves it with the caller.
		/// </summary>
		public static IOnPortSIPEvent? GetObject (IntPtr handle, JniHandleOwnership transfer)
		{
			return global::Java.Lang.Object.GetObject<IOnPortSIPEvent> (handle, transfer);
		}

		/// <summary>
		/// Looked up once when the type is first used. A missing Java class surfaces as a
		/// type-initialisation failure rather than as a failure inside individual callback methods.
		/// </summary>
		static IntPtr java_class_ref = JNIEnv.FindClass ("com/portsip/OnPortSIPEvent");

		/// <summary>
		/// Tells the Java.Lang.Object base which Java class this wrapper stands for; ThresholdType
		/// below gives the matching managed type.
		/// </summary>
		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		protected override global::System.Type ThresholdType {
			get { return typeof (IOnPortSIPEventInvoker); }
		}

		/// <summary>
		/// Method IDs, each zero until its method is first called. The field name encodes the JNI
		/// signature, with _arrayB_ standing for a byte array, so any overloads would get distinct
		/// fields. Being instance fields, they are not shared between invoker objects.
		/// </summary>
		IntPtr id_onACTVTransferFailure_JLjava_lang_String_I;
		IntPtr id_onACTVTransferSuccess_J;
		IntPtr id_onAudioDeviceChanged_Lcom_portsip_PortSipEnumDefine_AudioDevice_Ljava_util_Set_;
		IntPtr id_onAudioRawCallback_JI_arrayB_II;
		IntPtr id_onDialogStateUpdated_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_;
		IntPtr id_onInviteAnswered_JLjava_lang_String_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_ZZLjava_lang_String_;
		IntPtr id_onInviteBeginingForward_Ljava_lang_String_;
		IntPtr id_onInviteClosed_JLjava_lang_String_;
		IntPtr id_onInviteConnected_J;
		IntPtr id_onInviteFailure_JLjava_lang_String_ILjava_lang_String_;
		IntPtr id_onInviteIncoming_JLjava_lang_String_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_ZZLjava_lang_String_;
		IntPtr id_onInviteRinging_JLjava_lang_String_ILjava_lang_String_;
		IntPtr id_onInviteSessionProgress_JLjava_lang_String_Ljava_lang_String_ZZZLjava_lang_String_;
		IntPtr id_onInviteTrying_J;
		IntPtr id_onInviteUpdated_JLjava_lang_String_Ljava_lang_String_Ljava_lang_String_ZZZLjava_lang_String_;
		IntPtr id_onPlayAudioFileFinished_JLjava_lang_String_;
		IntPtr id_onPlayVideoFileFinished_J;
		IntPtr id_onPresenceOffline_Ljava_lang_String_Ljava_lang_String_;
		IntPtr id_onPresenceOnline_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_;
		IntPtr id_onPresenceRecvSubscribe_JLjava_lang_String_Ljava_lang_String_Ljava_lang_String_;
		IntPtr id_onRTPPacketCallback_JII_arrayBI;
		IntPtr id_onReceivedRefer_JJLjava_lang_String_Ljava_lang_String_Ljava_lang_String_;
		IntPtr id_onReceivedSignaling_JLjava_lang_String_;
		IntPtr id_onRecvDtmfTone_JI;
		IntPtr id_onRecvInfo_Ljava_lang_String_;
		IntPtr id_onRecvMessage_JLjava_lang_String_Ljava_lang_String__arrayBI;
		IntPtr id_onRecvNotifyOfSubscription_JLjava_lang_String__arrayBI;
		IntPtr id_onRecvOptions_Ljava_lang_String_;
		IntPtr id_onRecvOutOfDialogMessage_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String__arrayBILjava_lang_String_;
		IntPtr id_onReferAccepted_J;
		IntPtr id_onReferRejected_JLjava_lang_String_I;
		IntPtr id_onRegisterFailure_Ljava_lang_String_ILjava_lang_String_;
		IntPtr id_onRegisterSuccess_Ljava_lang_String_ILjava_lang_String_;
		IntPtr id_onRemoteHold_J;
		IntPtr id_onRemoteUnHold_JLjava_lang_String_Ljava_lang_String_ZZ;
		IntPtr id_onSendMessageFailure_JJLjava_lang_String_I;
		IntPtr id_onSendMessageSuccess_JJ;
		IntPtr id_onSendOutOfDialogMessageFailure_JLjava_lang_String_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_I;
		IntPtr id_onSendOutOfDialogMessageSuccess_JLjava_lang_String_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_;
		IntPtr id_onSendingSignaling_JLjava_lang_String_;
		IntPtr id_onSubscriptionFailure_JI;
		IntPtr id_onSubscriptionTerminated_J;
		IntPtr id_onTransferRinging_J;
		IntPtr id_onTransferTrying_J;
		IntPtr id_onVideoRawCallback_JIII_arrayBI;
		IntPtr id_onWaitingFaxMessage_Ljava_lang_String_IIII;
		IntPtr id_onWaitingVoiceMessage_Ljava_lang_String_IIII;
		/// <summary>
		/// Wraps an existing handle; transfer decides whether the new object takes over the
		/// reference passed in.
		/// </summary>
		public IOnPortSIPEventInvoker (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer) {}


		/// <summary>
		/// IntPtr.Zero is the "not yet looked up" marker: JNIEnv.GetMethodID returns a non-zero ID
		/// for a found method, so the lookup runs only on the first call per instance.
		/// </summary>
		public void OnACTVTransferFailure (long sessionId, string? reason, int code)
		{
			if (id_onACTVTransferFailure_JLjava_lang_String_I == IntPtr.Zero)
				id_onACTVTransferFailure_JLjava_lang_String_I = JNIEnv.GetMethodID (class_ref, "onACTVTransferFailure", "(JLjava/lang/String;I)V");
			// The Java String must stay valid for the whole call, so it is created before
			// CallVoidMethod and deleted only after it returns.
			IntPtr native_reason = JNIEnv.NewString (reason);
			// The JValue order must match (JLjava/lang/String;I)V exactly, as long, string
			// reference, int. The compiler cannot check this, so a reordered list still builds but
			// hands Java the wrong values.
			JNIEnv.CallVoidMethod (Handle, id_onACTVTransferFailure_JLjava_lang_String_I, new JValue (sessionId), new JValue (native_reason), new JValue (code));
			// Freeing the local reference straight away keeps the JNI local reference table from
			// filling when many events are forwarded within one native frame.
			global::Android.Runtime.JNIEnv.DeleteLocalRef (native_reason);
		}

		public void OnACTVTransferSuccess (long sessionId)
		{
			if (id_onACTVTransferSuccess_J == IntPtr.Zero)
				id_onACTVTransferSuccess_J = JNIEnv.GetMethodID (class_ref, "onACTVTransferSuccess", "(J)V");
			// Only a primitive crosses here, so nothing is allocated and nothing needs releasing.
			JNIEnv.CallVoidMethod (Handle, id_onACTVTransferSuccess_J, new JValue (sessionId));
		}

		public void OnAudioDeviceChanged (Com.Portsip.PortSipEnumDefine.AudioDevice audioDevice, global::System.Collections.Generic.ICollection<Com.Portsip.PortSipEnumDefine.AudioDevice>? devices)
		{
			if (id_onAudioDeviceChanged_Lcom_portsip_PortSipEnumDefine_AudioDevice_Ljava_util_Set_ == IntPtr.Zero)
				id_onAudioDeviceChanged_Lcom_portsip_PortSipEnumDefine_AudioDevice_Ljava_util_Set_ = JNIEnv.GetMethodID (class_ref, "onAudioDeviceChanged", "(Lcom/portsip/PortSipEnumDefine$AudioDevice;Ljava/util/Set;)V");
			// The managed collection becomes a new java.util.Set local reference. The AudioDevice
			// value goes in as its existing Java object, so this method creates no reference for
			// it and releases only the set.
			IntPtr native_devices = global::Android.Runtime.JavaSet<Com.Portsip.PortSipEnumDefine.AudioDevice>.ToLocalJniHandle (devices);
			JNIEnv.CallVoidMethod (Handle, id_onAudioDeviceChanged_Lcom_portsip_PortSipEnumDefine_AudioDevice_Ljava_util_Set_, new JValue (audioDevice), new JValue (native_devices));
			global::Android.Runtime.JNIEnv.DeleteLocalRef (native_devices);
		}

		public void OnAudioRawCallback (long sessionId, int enum_direction, byte[]? data, int dataLength, int samplingFreqHz)
		{
			if (id_onAudioRawCallback_JI_arrayB_II == IntPtr.Zero)
				id_onAudioRawCallback_JI_arrayB_II = JNIEnv.GetMethodID (class_ref, "onAudioRawCallback", "(JI[BII)V");
			// NewArray allocates a Java byte[] of the full managed length and copies every byte
			// in, regardless of dataLength. For example, a 960-byte array with dataLength 320
			// still copies all 960 bytes.
			IntPtr native_data = JNIEnv.NewArray (data);
			JNIEnv.CallVoidMethod (Handle, id_onAudioRawCallback_JI_arrayB_II, new JValue (sessionId), new JValue (enum_direction), new JValue (native_data), new JValue (dataLength), new JValue (samplingFreqHz));
			// After the call the Java array is copied back into data, so any change the Java side
			// made to the buffer is visible to the managed caller. Copy-back and release happen
			// only when a managed array was supplied.
			if (data != null) {
				JNIEnv.CopyArray (native_data, data);
				JNIEnv.DeleteLocalRef (native_data);
			}
		}

		public void OnDialogStateUpdated (string? BLFMonitoredUri, string? BLFDialogState, string? BLFDialogId, string? BLFDialogDirection)
		{
			if (id_onDialogStateUpdated_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_ == IntPtr.Zero)
				id_onDialogStateUpdated_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "onDialogStateUpdated", "(Ljava/lang/String;Ljava/lang/String;Ljava/lang/String;Ljava/lang/String;)V");
			// Four independent strings, each with its own local reference, released in the same
			// order once the call returns.
			IntPtr native_BLFMonitoredUri = JNIEnv.NewString (BLFMonitoredUri);
			IntPtr native_BLFDialogState = JNIEnv.NewString (BLFDialogState);
			IntPtr native_BLFDialogId = JNIEnv.NewString (BLFDialogId);
			IntPtr native_BLFDialogDirection = JNIEnv.NewString (BLFDialogDirection);
			JNIEnv.CallVoidMethod (Handle, id_onDialogStateUpdated_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_, new JValue (native_BLFMonitoredUri), new JValue (native_BLFDialogState), new JValue (native_BLFDialogId), new JValue (native_BLFDialogDirection));
			global::Android.Runtime.JNIEnv.DeleteLocalRef (native_BLFMonitoredUri);
			global::Android.Runtime.JNIEnv.DeleteLocalRef (native_BLFDialogState);
			global::Android.Runtime.JNIEnv.DeleteLocalRef (native_BLFDialogId);
			global::Android.Runtime.JNIEnv.DeleteLocalRef (native_BLFDialogDirection);
		}

		public void OnInviteAnswered (long sessionId, string? callerDisplayName, string? caller, string? calleeDisplayName, string? callee, string? audioCodecs, string? videoCodecs, bool existsAudio, bool existsVideo, string? sipMessage)
		{
			if (id_onInviteAnswered_JLjava_lang_String_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_ZZLjava_lang_String_ == IntPtr.Zero)
				id_onInviteAnswered_JLjava_lang_String_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_ZZLjava_lang_String_ = JNIEnv.GetMethodID (class_ref, "onInviteAnswered", "(JLjava/lang/String;Ljava/lang/String;Ljava/lang/String;Ljava/lang/String;Ljava/lang/String;Ljava/lang/String;ZZLjava/lang/String;)V");
			// Seven strings become local references. The long and the two booleans go straight
			// into JValue, so only these seven are created and later freed.
			IntPtr native_callerDisplayName = JNIEnv.NewString (callerDisplayName);
			IntPtr native_caller = JNIEnv.NewString (caller);
			IntPtr native_calleeDisplayName = JNIEnv.NewString (calleeDisplayName);
			IntPtr native_callee = JNIEnv.NewString (callee);
			IntPtr native_audioCodecs = JNIEnv.NewString (audioCodecs);
			IntPtr native_videoCodecs = JNIEnv.NewString (videoCodecs);
			IntPtr native_sipMessage = JNIEnv.NewString (sipMessage);
			// Argument order follows the signature: sessionId, six string references, existsAudio,
			// existsVideo, then sipMessage as the tenth value.
			JNIEnv.CallVoidMethod (Handle, id_onInviteAnswered_JLjava_lang_String_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_ZZLjava_lang_String_, new JValue (sessionId), new JValue (native_callerDisplayName), new JValue (native_caller), new JValue (native_calleeDisplayName), new JValue (native_callee), new JValue (native_audioCodecs), new JValue (native_videoCodecs), new JValue (existsAudio), new JValue (existsVideo), new JValue (native_sipMessage));
			global::Android.Runtime.JNIEnv.DeleteLocalRef (native_callerDisplayName);
			global::Android.Runtime.JNIEnv.DeleteLocalRef (native_caller);
			global::Android.Runtime.JNIEnv.DeleteLocalRef (native_calleeDisplayName);
			global::Android.Runtime.JNIEnv.DeleteLocalRef (native_callee);
			global::Android.Runtime.JNIEnv.DeleteLocalRef (native_audioCodecs);
			global::Android.Runtime.JNIEnv.DeleteLocalRef (native_videoCodecs);
			global::Android.Runtime.JNIEnv.DeleteLocalRef (native_sipMessage);
		}

		public void OnInviteBeginingForward (string? forwardTo)
		{
			if (id_onInviteBeginingForward_Ljava_lang_String_ == IntPtr.Zero)
				id_onInviteBeginingForward_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "onInviteBeginingForward", "(Ljava/lang/String;)V");
			// A lone string and no session id; the reference is released right after the call.
			IntPtr native_forwardTo = JNIEnv.NewString (forwardTo);
			JNIEnv.CallVoidMethod (Handle, id_onInviteBeginingForward_Ljava_lang_String_, new JValue (native_forwardTo));
			global::Android.Runtime.JNIEnv.DeleteLocalRef (native_forwardTo);
		}

		public void OnInviteClosed (long sessionId, string? sipMessage)
		{
			if (id_onInviteClosed_JLjava_lang_String_ == IntPtr.Zero)
				id_onInviteClosed_JLjava_lang_String_ = JNIEnv.GetMethodID (class_ref, "onInviteClosed", "(JLjava/lang/String;)V");
			// The session id passes as a primitive, so only the SIP message needs a local
			// reference.
			IntPtr native_sipMessage = JNIEnv.NewString (sipMessage);
			JNIEnv.CallVoidMethod (Handle, id_onInviteClosed_JLjava_lang_String_, new JValue (sessionId), new JValue (native_sipMessage));
			global::Android.Runtime.JNIEnv.DeleteLocalRef (native_sipMessage);
		}

		public void OnInviteConnected (long sessionId)
		{
			if (id_onInviteConnected_J == IntPtr.Zero)
				id_onInviteConnected_J = JNIEnv.GetMethodID (class_ref, "onInviteConnected", "(J)V");
			JNIEnv.CallVoidMethod (Handle, id_onInviteConnected_J, new JValue (sessionId));
		}

		public void OnInviteFailure (long sessionId, string? reason, int code, string? sipMessage)
		{
			if (id_onInviteFailure_JLjava_lang_String_ILjava_lang_String_ == IntPtr.Zero)
				id_onInviteFailure_JLjava_lang_String_ILjava_lang_String_ = JNIEnv.GetMethodID (class_ref, "onInviteFailure", "(JLjava/lang/String;ILjava/lang/String;)V");
			// Both strings are created before the call. The int code sits between them in the
			// JValue list, matching (JLjava/lang/String;ILjava/lang/String;)V.
			IntPtr native_reason = JNIEnv.NewString (reason);
			IntPtr native_sipMessage = JNIEnv.NewString (sipMessage);
			JNIEnv.CallVoidMethod (Handle, id_onInviteFailure_JLjava_lang_String_ILjava_lang_String_, new JValue (sessionId), new JValue (native_reason), new JValue (code), new JValue (native_sipMessage));
			global::Android.Runtime.JNIEnv.DeleteLocalRef (native_reason);
			global::Android.Runtime.JNIEnv.DeleteLocalRef (native_sipMessage);
		}

		public void OnInviteIncoming (long sessionId, string? callerDisplayName, string? caller, string? calleeDisplayName, string? callee, string? audioCodecs, string? videoCodecs, bool existsAudio, bool existsVideo, string? sipMessage)
		{
			if (id_onInviteIncoming_JLjava_lang_String_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_ZZLjava_lang_String_ == IntPtr.Zero)
				id_onInviteIncoming_JLjava_lang_String_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_ZZLjava_lang_String_ = JNIEnv.GetMethodID (class_ref, "onInviteIncoming", "(JLjava/lang/String;Ljava/lang/String;Ljava/lang/String;Ljava/lang/String;Ljava/lang/String;Ljava/lang/String;ZZLjava/lang/String;)V");
			// Same conversions and argument layout as OnInviteAnswered; only the Java method
			// invoked differs.
			IntPtr native_callerDisplayName = JNIEnv.NewString (callerDisplayName);
			IntPtr native_caller = JNIEnv.NewString (caller);
			IntPtr native_calleeDisplayName = JNIEnv.NewString (calleeDisplayName);
			IntPtr native_callee = JNIEnv.NewString (callee);
			IntPtr native_audioCodecs = JNIEnv.NewString (audioCodecs);
			IntPtr native_videoCodecs = JNIEnv.NewString (videoCodecs);
			IntPtr native_sipMessage = JNIEnv.NewString (sipMessage);
			JNIEnv.CallVoidMethod (Handle, id_onInviteIncoming_JLjava_lang_String_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_ZZLjava_lang_String_, new JValue (sessionId), new JValue (native_callerDisplayName), new JValue (native_caller), new JValue (native_calleeDisplayName), new JValue (native_callee), new JValue (native_audioCodecs), new JValue (native_videoCodecs), new JValue (existsAudio), new JValue (existsVideo), new JValue (native_sipMessage));
			global::Android.Runtime.JNIEnv.DeleteLocalRef (native_callerDisplayName);
			global::Android.Runtime.JNIEnv.DeleteLocalRef (native_caller);
			global::Android.Runtime.JNIEnv.DeleteLocalRef (native_calleeDisplayName);
			global::Android.Runtime.JNIEnv.DeleteLocalRef (native_callee);
			global::Android.Runtime.JNIEnv.DeleteLocalRef (native_audioCodecs);
			global::Android.Runtime.JNIEnv.DeleteLocalRef (native_videoCodecs);
			global::Android.Runtime.JNIEnv.DeleteLocalRef (native_sipMessage);
		}

		public void OnInviteRinging (long sessionId, string? statusText, int statusCode, string? sipMessage)
		{
			if (id_onInviteRinging_JLjava_lang_String_ILjava_lang_String_ == IntPtr.Zero)
				id_onInviteRinging_JLjava_lang_String_ILjava_lang_String_ = JNIEnv.GetMethodID (class_ref, "onInviteRinging", "(JLjava/lang/String;ILjava/lang/String;)V");
			// statusCode goes between the two string references, the third of four JValues, as the
			// signature requires.
			IntPtr native_statusText = JNIEnv.NewString (statusText);
			IntPtr native_sipMessage = JNIEnv.NewString (sipMessage);
			JNIEnv.CallVoidMethod (Handle, id_onInviteRinging_JLjava_lang_String_ILjava_lang_String_, new JValue (sessionId), new JValue (native_statusText), new JValue (statusCode), new JValue (native_sipMessage));
			global::Android.Runtime.JNIEnv.DeleteLocalRef (native_statusText);
			global::Android.Runtime.JNIEnv.DeleteLocalRef (native_sipMessage);
		}

		public void OnInviteSessionProgress (long sessionId, string? audioCodecs, string? videoCodecs, bool existsEarlyMedia, bool existsAudio, bool existsVideo, string? sipMessage)
		{
			if (id_onInviteSessionProgress_JLjava_lang_String_Ljava_lang_String_ZZZLjava_lang_String_ == IntPtr.Zero)
				id_onInviteSessionProgress_JLjava_lang_String_Ljava_lang_String_ZZZLjava_lang_String_ = JNIEnv.GetMethodID (class_ref, "onInviteSessionProgress", "(JLjava/lang/String;Ljava/lang/String;ZZZLjava/lang/String;)V");
			IntPtr native_audioCodecs = JNIEnv.NewString (audioCodecs);
			IntPtr native_videoCodecs = JNIEnv.NewString (videoCodecs);
			IntPtr native_sipMessage = JNIEnv.NewString (sipMessage);
			// Three booleans in a row, in the order existsEarlyMedia, existsAudio, existsVideo.
			// Swapping two still compiles and runs but hands the wrong flags to Java.
			JNIEnv.CallVoidMethod (Handle, id_onInviteSessionProgress_JLjava_lang_String_Ljava_lang_String_ZZZLjava_lang_String_, new JValue (sessionId), new JValue (native_audioCodecs), new JValue (native_videoCodecs), new JValue (existsEarlyMedia), new JValue (existsAudio), new JValue (existsVideo), new JValue (native_sipMessage));
			global::Android.Runtime.JNIEnv.DeleteLocalRef (native_audioCodecs);
			global::Android.Runtime.JNIEnv.DeleteLocalRef (native_videoCodecs);
			global::Android.Runtime.JNIEnv.DeleteLocalRef (native_sipMessage);
		}

		public void OnInviteTrying (long sessionId)
		{
			if (id_onInviteTrying_J == IntPtr.Zero)
				id_onInviteTrying_J = JNIEnv.GetMethodID (class_ref, "onInviteTrying", "(J)V");
			JNIEnv.CallVoidMethod (Handle, id_onInviteTrying_J, new JValue (sessionId));
		}

		public void OnInviteUpdated (long sessionId, string? audioCodecs, string? videoCodecs, string screenCodecs, bool existsAudio, bool existsVideo, bool existsScreen, string? sipMessage)
		{
			if (id_onInviteUpdated_JLjava_lang_String_Ljava_lang_String_Ljava_lang_String_ZZZLjava_lang_String_ == IntPtr.Zero)
				id_onInviteUpdated_JLjava_lang_String_Ljava_lang_String_Ljava_lang_String_ZZZLjava_lang_String_ = JNIEnv.GetMethodID (class_ref, "onInviteUpdated", "(JLjava/lang/String;Ljava/lang/String;Ljava/lang/String;ZZZLjava/lang/String;)V");
			IntPtr native_audioCodecs = JNIEnv.NewString (audioCodecs);
			IntPtr native_videoCodecs = JNIEnv.NewString (videoCodecs);
			// screenCodecs is converted like the other codec strings. The extra Ljava/lang/String;
			// and third Z make this signature longer than OnInviteSessionProgress's.
			IntPtr native_screenCodecs = JNIEnv.NewString (screenCodecs);
			IntPtr native_sipMessage = JNIEnv.NewString (sipMessage);
			JNIEnv.CallVoidMethod (Handle, id_onInviteUpdated_JLjava_lang_String_Ljava_lang_String_Ljava_lang_String_ZZZLjava_lang_String_, new JValue (sessionId), new JValue (native_audioCodecs), new JValue (native_videoCodecs), new JValue (native_screenCodecs), new JValue (existsAudio), new JValue (existsVideo), new JValue (existsScreen), new JValue (native_sipMessage));
			global::Android.Runtime.JNIEnv.DeleteLocalRef (native_audioCodecs);
			global::Android.Runtime.JNIEnv.DeleteLocalRef (native_videoCodecs);
			global::Android.Runtime.JNIEnv.DeleteLocalRef (native_screenCodecs);
			global::Android.Runtime.JNIEnv.DeleteLocalRef (native_sipMessage);
		}

		public void OnPlayAudioFileFinished (long sessionId, string? fileName)
		{
			if (id_onPlayAudioFileFinished_JLjava_lang_String_ == IntPtr.Zero)
				id_onPlayAudioFileFinished_JLjava_lang_String_ = JNIEnv.GetMethodID (class_ref, "onPlayAudioFileFinished", "(JLjava/lang/String;)V");
			// The file name is the only reference created; sessionId passes as a primitive.
			IntPtr native_fileName = JNIEnv.NewString (fileName);
			JNIEnv.CallVoidMethod (Handle, id_onPlayAudioFileFinished_JLjava_lang_String_, new JValue (sessionId), new JValue (native_fileName));
			global::Android.Runtime.JNIEnv.DeleteLocalRef (native_fileName);
		}

		public void OnPlayVideoFileFinished (long sessionId)
		{
			if (id_onPlayVideoFileFinished_J == IntPtr.Zero)
				id_onPlayVideoFileFinished_J = JNIEnv.GetMethodID (class_ref, "onPlayVideoFileFinished", "(J)V");
			JNIEnv.CallVoidMethod (Handle, id_onPlayVideoFileFinished_J, new JValue (sessionId));
		}

		public void OnPresenceOffline (string? fromDisplayName, string? from)
		{
			if (id_onPresenceOffline_Ljava_lang_String_Ljava_lang_String_ == IntPtr.Zero)
				id_onPresenceOffline_Ljava_lang_String_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "onPresenceOffline", "(Ljava/lang/String;Ljava/lang/String;)V");
			// Presence callbacks carry only strings, so each argument is a local reference freed
			// after the call.
			IntPtr native_fromDisplayName = JNIEnv.NewString (fromDisplayName);
			IntPtr native_from = JNIEnv.NewString (from);
			JNIEnv.CallVoidMethod (Handle, id_onPresenceOffline_Ljava_lang_String_Ljava_lang_String_, new JValue (native_fromDisplayName), new JValue (native_from));
			global::Android.Runtime.JNIEnv.DeleteLocalRef (native_fromDisplayName);
			global::Android.Runtime.JNIEnv.DeleteLocalRef (native_from);
		}

		public void OnPresenceOnline (string? fromDisplayName, string? from, string? stateText)
		{
			if (id_onPresenceOnline_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_ == IntPtr.Zero)
				id_onPresenceOnline_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "onPresenceOnline", "(Ljava/lang/String;Ljava/lang/String;Ljava/lang/String;)V");
			IntPtr native_fromDisplayName = JNIEnv.NewString (fromDisplayName);
			IntPtr native_from = JNIEnv.NewString (from);
			IntPtr native_stateText = JNIEnv.NewString (stateText);
			JNIEnv.CallVoidMethod (Handle, id_onPresenceOnline_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_, new JValue (native_fromDisplayName), new JValue (native_from), new JValue (native_stateText));
			global::Android.Runtime.JNIEnv.DeleteLocalRef (native_fromDisplayName);
			global::Android.Runtime.JNIEnv.DeleteLocalRef (native_from);
			global::Android.Runtime.JNIEnv.DeleteLocalRef (native_stateText);
		}

		public void OnPresenceRecvSubscribe (long subscribeId, string? fromDisplayName, string? from, string? subject)
		{
			if (id_onPresenceRecvSubscribe_JLjava_lang_String_Ljava_lang_String_Ljava_lang_String_ == IntPtr.Zero)
				id_onPresenceRecvSubscribe_JLjava_lang_String_Ljava_lang_String_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "onPresenceRecvSubscribe", "(JLjava/lang/String;Ljava/lang/String;Ljava/lang/String;)V");
			IntPtr native_fromDisplayName = JNIEnv.NewString (fromDisplayName);
			IntPtr native_from = JNIEnv.NewString (from);
			IntPtr native_subject = JNIEnv.NewString (subject);
			// subscribeId leads as a long, followed by the three converted strings.
			JNIEnv.CallVoidMethod (Handle, id_onPresenceRecvSubscribe_JLjava_lang_String_Ljava_lang_String_Ljava_lang_String_, new JValue (subscribeId), new JValue (native_fromDisplayName), new JValue (native_from), new JValue (native_subject));
			global::Android.Runtime.JNIEnv.DeleteLocalRef (native_fromDisplayName);
			global::Android.Runtime.JNIEnv.DeleteLocalRef (native_from);
			global::Android.Runtime.JNIEnv.DeleteLocalRef (native_subject);
		}

		public void OnRTPPacketCallback (long sessionId, int mediaType, int enum_direction, byte[]? RTPPacket, int packetSize)
		{
			if (id_onRTPPacketCallback_JII_arrayBI == IntPtr.Zero)
				id_onRTPPacketCallback_JII_arrayBI = JNIEnv.GetMethodID (class_ref, "onRTPPacketCallback", "(JII[BI)V");
			// The packet crosses as a full copy of the managed array and is copied back after the
			// call, as in OnAudioRawCallback.
			IntPtr native_RTPPacket = JNIEnv.NewArray (RTPPacket);
			JNIEnv.CallVoidMethod (Handle, id_onRTPPacketCallback_JII_arrayBI, new JValue (sessionId), new JValue (mediaType), new JValue (enum_direction), new JValue (native_RTPPacket), new JValue (packetSize));
			if (RTPPacket != null) {
				JNIEnv.CopyArray (native_RTPPacket, RTPPacket);
				JNIEnv.DeleteLocalRef (native_RTPPacket);
			}
		}

		public void OnReceivedRefer (long sessionId, long referId, string? to, string? from, string? referSipMessage)
		{
			if (id_onReceivedRefer_JJLjava_lang_String_Ljava_lang_String_Ljava_lang_String_ == IntPtr.Zero)
				id_onReceivedRefer_JJLjava_lang_String_Ljava_lang_String_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "onReceivedRefer", "(JJLjava/lang/String;Ljava/lang/String;Ljava/lang/String;)V");
			// Three strings are converted; referId follows sessionId as a second long in the
			// argument list.
			IntPtr native_to = JNIEnv.NewString (to);
			IntPtr native_from = JNIEnv.NewString (from);
			IntPtr native_referSipMessage = JNIEnv.NewString (referSipMessage);
			JNIEnv.CallVoidMethod (Handle, id_onReceivedRefer_JJLjava_lang_String_Ljava_lang_String_Ljava_lang_String_, new JValue (sessionId), new JValue (referId), new JValue (native_to), new JValue (native_from), new JValue (native_referSipMessage));
			global::Android.Runtime.JNIEnv.DeleteLocalRef (native_to);
			global::Android.Runtime.JNIEnv.DeleteLocalRef (native_from);
			global::Android.Runtime.JNIEnv.DeleteLocalRef (native_referSipMessage);
		}

		public void OnReceivedSignaling (long sessionId, string? message)
		{
			if (id_onReceivedSignaling_JLjava_lang_String_ == IntPtr.Zero)
				id_onReceivedSignaling_JLjava_lang_String_ = JNIEnv.GetMethodID (class_ref, "onReceivedSignaling", "(JLjava/lang/String;)V");
			IntPtr native_message = JNIEnv.NewString (message);
			JNIEnv.CallVoidMethod (Handle, id_onReceivedSignaling_JLjava_lang_String_, new JValue (sessionId), new JValue (native_message));
			global::Android.Runtime.JNIEnv.DeleteLocalRef (native_message);
		}

		public void OnRecvDtmfTone (long sessionId, int tone)
		{
			if (id_onRecvDtmfTone_JI == IntPtr.Zero)
				id_onRecvDtmfTone_JI = JNIEnv.GetMethodID (class_ref, "onRecvDtmfTone", "(JI)V");
			// Both arguments are primitives, so the method only fetches the ID and calls.
			JNIEnv.CallVoidMethod (Handle, id_onRecvDtmfTone_JI, new JValue (sessionId), new JValue (tone));
		}

		public void OnRecvInfo (string? infoMessage)
		{
			if (id_onRecvInfo_Ljava_lang_String_ == IntPtr.Zero)
				id_onRecvInfo_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "onRecvInfo", "(Ljava/lang/String;)V");
			IntPtr native_infoMessage = JNIEnv.NewString (infoMessage);
			JNIEnv.CallVoidMethod (Handle, id_onRecvInfo_Ljava_lang_String_, new JValue (native_infoMessage));
			global::Android.Runtime.JNIEnv.DeleteLocalRef (native_infoMessage);
		}

		public void OnRecvMessage (long sessionId, string? mimeType, string? subMimeType, byte[]? messageData, int messageDataLength)
		{
			if (id_onRecvMessage_JLjava_lang_String_Ljava_lang_String__arrayBI == IntPtr.Zero)
				id_onRecvMessage_JLjava_lang_String_Ljava_lang_String__arrayBI = JNIEnv.GetMethodID (class_ref, "onRecvMessage", "(JLjava/lang/String;Ljava/lang/String;[BI)V");
			// The two MIME strings are freed before the array is copied back. They are separate
			// references, so the relative order of these releases does not matter.
			IntPtr native_mimeType = JNIEnv.NewString (mimeType);
			IntPtr native_subMimeType = JNIEnv.NewString (subMimeType);
			IntPtr native_messageData = JNIEnv.NewArray (messageData);
			JNIEnv.CallVoidMethod (Handle, id_onRecvMessage_JLjava_lang_String_Ljava_lang_String__arrayBI, new JValue (sessionId), new JValue (native_mimeType), new JValue (native_subMimeType), new JValue (native_messageData), new JValue (messageDataLength));
			global::Android.Runtime.JNIEnv.DeleteLocalRef (native_mimeType);
			global::Android.Runtime.JNIEnv.DeleteLocalRef (native_subMimeType);
			if (messageData != null) {
				JNIEnv.CopyArray (native_messageData, messageData);
				JNIEnv.DeleteLocalRef (native_messageData);
			}
		}

		public void OnRecvNotifyOfSubscription (long subscribeId, string? notifyMessage, byte[]? messageData, int messageDataLength)
		{
			if (id_onRecvNotifyOfSubscription_JLjava_lang_String__arrayBI == IntPtr.Zero)
				id_onRecvNotifyOfSubscription_JLjava_lang_String__arrayBI = JNIEnv.GetMethodID (class_ref, "onRecvNotifyOfSubscription", "(JLjava/lang/String;[BI)V");
			IntPtr native_notifyMessage = JNIEnv.NewString (notifyMessage);
			// One string and one array reference; the array alone is copied back, and only when
			// messageData is non-null.
			IntPtr native_messageData = JNIEnv.NewArray (messageData);
			JNIEnv.CallVoidMethod (Handle, id_onRecvNotifyOfSubscription_JLjava_lang_String__arrayBI, new JValue (subscribeId), new JValue (native_notifyMessage), new JValue (native_messageData), new JValue (messageDataLength));
			global::Android.Runtime.JNIEnv.DeleteLocalRef (native_notifyMessage);
			if (messageData != null) {
				JNIEnv.CopyArray (native_messageData, messageData);
				JNIEnv.DeleteLocalRef (native_messageData);
			}
		}

		public void OnRecvOptions (string? optionsMessage)
		{
			if (id_onRecvOptions_Ljava_lang_String_ == IntPtr.Zero)
				id_onRecvOptions_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "onRecvOptions", "(Ljava/lang/String;)V");
			IntPtr native_optionsMessage = JNIEnv.NewString (optionsMessage);
			JNIEnv.CallVoidMethod (Handle, id_onRecvOptions_Ljava_lang_String_, new JValue (native_optionsMessage));
			global::Android.Runtime.JNIEnv.DeleteLocalRef (native_optionsMessage);
		}

		public void OnRecvOutOfDialogMessage (string? fromDisplayName, string? from, string? toDisplayName, string? to, string? mimeType, string? subMimeType, byte[]? messageData, int messageDataLength, string? sipMessage)
		{
			if (id_onRecvOutOfDialogMessage_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String__arrayBILjava_lang_String_ == IntPtr.Zero)
				id_onRecvOutOfDialogMessage_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String__arrayBILjava_lang_String_ = JNIEnv.GetMethodID (class_ref, "onRecvOutOfDialogMessage", "(Ljava/lang/String;Ljava/lang/String;Ljava/lang/String;Ljava/lang/String;Ljava/lang/String;Ljava/lang/String;[BILjava/lang/String;)V");
			IntPtr native_fromDisplayName = JNIEnv.NewString (fromDisplayName);
			IntPtr native_from = JNIEnv.NewString (from);
			IntPtr native_toDisplayName = JNIEnv.NewString (toDisplayName);
			IntPtr native_to = JNIEnv.NewString (to);
			IntPtr native_mimeType = JNIEnv.NewString (mimeType);
			IntPtr native_subMimeType = JNIEnv.NewString (subMimeType);
			IntPtr native_messageData = JNIEnv.NewArray (messageData);
			IntPtr native_sipMessage = JNIEnv.NewString (sipMessage);
			// The array sits among string arguments, so it is the seventh JValue and
			// messageDataLength the eighth, with sipMessage last.
			JNIEnv.CallVoidMethod (Handle, id_onRecvOutOfDialogMessage_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String__arrayBILjava_lang_String_, new JValue (native_fromDisplayName), new JValue (native_from), new JValue (native_toDisplayName), new JValue (native_to), new JValue (native_mimeType), new JValue (native_subMimeType), new JValue (native_messageData), new JValue (messageDataLength), new JValue (native_sipMessage));
			global::Android.Runtime.JNIEnv.DeleteLocalRef (native_fromDisplayName);
			global::Android.Runtime.JNIEnv.DeleteLocalRef (native_from);
			global::Android.Runtime.JNIEnv.DeleteLocalRef (native_toDisplayName);
			global::Android.Runtime.JNIEnv.DeleteLocalRef (native_to);
			global::Android.Runtime.JNIEnv.DeleteLocalRef (native_mimeType);
			global::Android.Runtime.JNIEnv.DeleteLocalRef (native_subMimeType);
			if (messageData != null) {
				JNIEnv.CopyArray (native_messageData, messageData);
				JNIEnv.DeleteLocalRef (native_messageData);
			}
			// The sipMessage reference is released after the copy-back. Each of the seven string
			// references is freed once, and the array only when messageData was non-null.
			global::Android.Runtime.JNIEnv.DeleteLocalRef (native_sipMessage);
		}

		public void OnReferAccepted (long sessionId)
		{
			if (id_onReferAccepted_J == IntPtr.Zero)
				id_onReferAccepted_J = JNIEnv.GetMethodID (class_ref, "onReferAccepted", "(J)V");
			JNIEnv.CallVoidMethod (Handle, id_onReferAccepted_J, new JValue (sessionId));
		}

		public void OnReferRejected (long sessionId, string? reason, int code)
		{
			if (id_onReferRejected_JLjava_lang_String_I == IntPtr.Zero)
				id_onReferRejected_JLjava_lang_String_I = JNIEnv.GetMethodID (class_ref, "onReferRejected", "(JLjava/lang/String;I)V");
			IntPtr native_reason = JNIEnv.NewString (reason);
			JNIEnv.CallVoidMethod (Handle, id_onReferRejected_JLjava_lang_String_I, new JValue (sessionId), new JValue (native_reason), new JValue (code));
			global::Android.Runtime.JNIEnv.DeleteLocalRef (native_reason);
		}

		public void OnRegisterFailure (string? reason, int code, string? sipMessage)
		{
			if (id_onRegisterFailure_Ljava_lang_String_ILjava_lang_String_ == IntPtr.Zero)
				id_onRegisterFailure_Ljava_lang_String_ILjava_lang_String_ = JNIEnv.GetMethodID (class_ref, "onRegisterFailure", "(Ljava/lang/String;ILjava/lang/String;)V");
			IntPtr native_reason = JNIEnv.NewString (reason);
			IntPtr native_sipMessage = JNIEnv.NewString (sipMessage);
			// Registration results take no session id, only the reason, the int code and the raw
			// SIP message.
			JNIEnv.CallVoidMethod (Handle, id_onRegisterFailure_Ljava_lang_String_ILjava_lang_String_, new JValue (native_reason), new JValue (code), new JValue (native_sipMessage));
			global::Android.Runtime.JNIEnv.DeleteLocalRef (native_reason);
			global::Android.Runtime.JNIEnv.DeleteLocalRef (native_sipMessage);
		}

		public void OnRegisterSuccess (string? reason, int code, string? sipMessage)
		{
			if (id_onRegisterSuccess_Ljava_lang_String_ILjava_lang_String_ == IntPtr.Zero)
				id_onRegisterSuccess_Ljava_lang_String_ILjava_lang_String_ = JNIEnv.GetMethodID (class_ref, "onRegisterSuccess", "(Ljava/lang/String;ILjava/lang/String;)V");
			IntPtr native_reason = JNIEnv.NewString (reason);
			IntPtr native_sipMessage = JNIEnv.NewString (sipMessage);
			// Same conversions and order as OnRegisterFailure, against onRegisterSuccess.
			JNIEnv.CallVoidMethod (Handle, id_onRegisterSuccess_Ljava_lang_String_ILjava_lang_String_, new JValue (native_reason), new JValue (code), new JValue (native_sipMessage));
			global::Android.Runtime.JNIEnv.DeleteLocalRef (native_reason);
			global::Android.Runtime.JNIEnv.DeleteLocalRef (native_sipMessage);
		}

		public void OnRemoteHold (long sessionId)
		{
			if (id_onRemoteHold_J == IntPtr.Zero)
				id_onRemoteHold_J = JNIEnv.GetMethodID (class_ref, "onRemoteHold", "(J)V");
			JNIEnv.CallVoidMethod (Handle, id_onRemoteHold_J, new JValue (sessionId));
		}

		public void OnRemoteUnHold (long sessionId, string? audioCodecs, string? videoCodecs, bool existsAudio, bool existsVideo)
		{
			if (id_onRemoteUnHold_JLjava_lang_String_Ljava_lang_String_ZZ == IntPtr.Zero)
				id_onRemoteUnHold_JLjava_lang_String_Ljava_lang_String_ZZ = JNIEnv.GetMethodID (class_ref, "onRemoteUnHold", "(JLjava/lang/String;Ljava/lang/String;ZZ)V");
			IntPtr native_audioCodecs = JNIEnv.NewString (audioCodecs);
			IntPtr native_videoCodecs = JNIEnv.NewString (videoCodecs);
			// The two codec strings are the only references; the long and both booleans pass
			// directly.
			JNIEnv.CallVoidMethod (Handle, id_onRemoteUnHold_JLjava_lang_String_Ljava_lang_String_ZZ, new JValue (sessionId), new JValue (native_audioCodecs), new JValue (native_videoCodecs), new JValue (existsAudio), new JValue (existsVideo));
			global::Android.Runtime.JNIEnv.DeleteLocalRef (native_audioCodecs);
			global::Android.Runtime.JNIEnv.DeleteLocalRef (native_videoCodecs);
		}

		public void OnSendMessageFailure (long sessionId, long messageId, string? reason, int code)
		{
			if (id_onSendMessageFailure_JJLjava_lang_String_I == IntPtr.Zero)
				id_onSendMessageFailure_JJLjava_lang_String_I = JNIEnv.GetMethodID (class_ref, "onSendMessageFailure", "(JJLjava/lang/String;I)V");
			IntPtr native_reason = JNIEnv.NewString (reason);
			// Two leading longs, sessionId and messageId, then the reason reference and the int
			// code.
			JNIEnv.CallVoidMethod (Handle, id_onSendMessageFailure_JJLjava_lang_String_I, new JValue (sessionId), new JValue (messageId), new JValue (native_reason), new JValue (code));
			global::Android.Runtime.JNIEnv.DeleteLocalRef (native_reason);
		}

		public void OnSendMessageSuccess (long sessionId, long messageId)
		{
			if (id_onSendMessageSuccess_JJ == IntPtr.Zero)
				id_onSendMessageSuccess_JJ = JNIEnv.GetMethodID (class_ref, "onSendMessageSuccess", "(JJ)V");
			// Two longs and no references, so there is nothing to release.
			JNIEnv.CallVoidMethod (Handle, id_onSendMessageSuccess_JJ, new JValue (sessionId), new JValue (messageId));
		}

		public void OnSendOutOfDialogMessageFailure (long messageId, string? fromDisplayName, string? from, string? toDisplayName, string? to, string? reason, int code)
		{
			if (id_onSendOutOfDialogMessageFailure_JLjava_lang_String_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_I == IntPtr.Zero)
				id_onSendOutOfDialogMessageFailure_JLjava_lang_String_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_I = JNIEnv.GetMethodID (class_ref, "onSendOutOfDialogMessageFailure", "(JLjava/lang/String;Ljava/lang/String;Ljava/lang/String;Ljava/lang/String;Ljava/lang/String;I)V");
			IntPtr native_fromDisplayName = JNIEnv.NewString (fromDisplayName);
			IntPtr native_from = JNIEnv.NewString (from);
			IntPtr native_toDisplayName = JNIEnv.NewString (toDisplayName);
			IntPtr native_to = JNIEnv.NewString (to);
			IntPtr native_reason = JNIEnv.NewString (reason);
			// messageId leads, followed by four address strings, reason and the int code. Five
			// references are released afterwards.
			JNIEnv.CallVoidMethod (Handle, id_onSendOutOfDialogMessageFailure_JLjava_lang_String_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_I, new JValue (messageId), new JValue (native_fromDisplayName), new JValue (native_from), new JValue (native_toDisplayName), new JValue (native_to), new JValue (native_reason), new JValue (code));
			global::Android.Runtime.JNIEnv.DeleteLocalRef (native_fromDisplayName);
			global::Android.Runtime.JNIEnv.DeleteLocalRef (native_from);
			global::Android.Runtime.JNIEnv.DeleteLocalRef (native_toDisplayName);
			global::Android.Runtime.JNIEnv.DeleteLocalRef (native_to);
			global::Android.Runtime.JNIEnv.DeleteLocalRef (native_reason);
		}

		public void OnSendOutOfDialogMessageSuccess (long messageId, string? fromDisplayName, string? from, string? toDisplayName, string? to)
		{
			if (id_onSendOutOfDialogMessageSuccess_JLjava_lang_String_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_ == IntPtr.Zero)
				id_onSendOutOfDialogMessageSuccess_JLjava_lang_String_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "onSendOutOfDialogMessageSuccess", "(JLjava/lang/String;Ljava/lang/String;Ljava/lang/String;Ljava/lang/String;)V");
			IntPtr native_fromDisplayName = JNIEnv.NewString (fromDisplayName);
			IntPtr native_from = JNIEnv.NewString (from);
			IntPtr native_toDisplayName = JNIEnv.NewString (toDisplayName);
			IntPtr native_to = JNIEnv.NewString (to);
			// Like the failure case but without reason and code, so four references are created
			// and freed.
			JNIEnv.CallVoidMethod (Handle, id_onSendOutOfDialogMessageSuccess_JLjava_lang_String_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_, new JValue (messageId), new JValue (native_fromDisplayName), new JValue (native_from), new JValue (native_toDisplayName), new JValue (native_to));
			global::Android.Runtime.JNIEnv.DeleteLocalRef (native_fromDisplayName);
			global::Android.Runtime.JNIEnv.DeleteLocalRef (native_from);
			global::Android.Runtime.JNIEnv.DeleteLocalRef (native_toDisplayName);
			global::Android.Runtime.JNIEnv.DeleteLocalRef (native_to);
		}

		public void OnSendingSignaling (long sessionId, string? message)
		{
			if (id_onSendingSignaling_JLjava_lang_String_ == IntPtr.Zero)
				id_onSendingSignaling_JLjava_lang_String_ = JNIEnv.GetMethodID (class_ref, "onSendingSignaling", "(JLjava/lang/String;)V");
			// Same shape as OnReceivedSignaling, dispatching to onSendingSignaling.
			IntPtr native_message = JNIEnv.NewString (message);
			JNIEnv.CallVoidMethod (Handle, id_onSendingSignaling_JLjava_lang_String_, new JValue (sessionId), new JValue (native_message));
			global::Android.Runtime.JNIEnv.DeleteLocalRef (native_message);
		}

		public void OnSubscriptionFailure (long subscribeId, int statusCode)
		{
			if (id_onSubscriptionFailure_JI == IntPtr.Zero)
				id_onSubscriptionFailure_JI = JNIEnv.GetMethodID (class_ref, "onSubscriptionFailure", "(JI)V");
			// Only primitives cross, subscribeId and statusCode, so no cleanup follows the call.
			JNIEnv.CallVoidMethod (Handle, id_onSubscriptionFailure_JI, new JValue (subscribeId), new JValue (statusCode));
		}

		public void OnSubscriptionTerminated (long subscribeId)
		{
			if (id_onSubscriptionTerminated_J == IntPtr.Zero)
				id_onSubscriptionTerminated_J = JNIEnv.GetMethodID (class_ref, "onSubscriptionTerminated", "(J)V");
			JNIEnv.CallVoidMethod (Handle, id_onSubscriptionTerminated_J, new JValue (subscribeId));
		}

		public void OnTransferRinging (long sessionId)
		{
			if (id_onTransferRinging_J == IntPtr.Zero)
				id_onTransferRinging_J = JNIEnv.GetMethodID (class_ref, "onTransferRinging", "(J)V");
			JNIEnv.CallVoidMethod (Handle, id_onTransferRinging_J, new JValue (sessionId));
		}

		public void OnTransferTrying (long sessionId)
		{
			if (id_onTransferTrying_J == IntPtr.Zero)
				id_onTransferTrying_J = JNIEnv.GetMethodID (class_ref, "onTransferTrying", "(J)V");
			JNIEnv.CallVoidMethod (Handle, id_onTransferTrying_J, new JValue (sessionId));
		}

		public void OnVideoRawCallback (long sessionId, int enum_direction, int width, int height, byte[]? data, int dataLength)
		{
			if (id_onVideoRawCallback_JIII_arrayBI == IntPtr.Zero)
				id_onVideoRawCallback_JIII_arrayBI = JNIEnv.GetMethodID (class_ref, "onVideoRawCallback", "(JIII[BI)V");
			IntPtr native_data = JNIEnv.NewArray (data);
			// width and height go as ints ahead of the frame bytes. The buffer is copied in before
			// the call and back after it.
			JNIEnv.CallVoidMethod (Handle, id_onVideoRawCallback_JIII_arrayBI, new JValue (sessionId), new JValue (enum_direction), new JValue (width), new JValue (height), new JValue (native_data), new JValue (dataLength));
			if (data != null) {
				JNIEnv.CopyArray (native_data, data);
				JNIEnv.DeleteLocalRef (native_data);
			}
		}

		public void OnWaitingFaxMessage (string? messageAccount, int urgentNewMessageCount, int urgentOldMessageCount, int newMessageCount, int oldMessageCount)
		{
			if (id_onWaitingFaxMessage_Ljava_lang_String_IIII == IntPtr.Zero)
				id_onWaitingFaxMessage_Ljava_lang_String_IIII = JNIEnv.GetMethodID (class_ref, "onWaitingFaxMessage", "(Ljava/lang/String;IIII)V");
			IntPtr native_messageAccount = JNIEnv.NewString (messageAccount);
			// One string and four ints, so only the account string needs a local reference.
			JNIEnv.CallVoidMethod (Handle, id_onWaitingFaxMessage_Ljava_lang_String_IIII, new JValue (native_messageAccount), new JValue (urgentNewMessageCount), new JValue (urgentOldMessageCount), new JValue (newMessageCount), new JValue (oldMessageCount));
			global::Android.Runtime.JNIEnv.DeleteLocalRef (native_messageAccount);
		}

		public void OnWaitingVoiceMessage (string? messageAccount, int urgentNewMessageCount, int urgentOldMessageCount, int newMessageCount, int oldMessageCount)
		{
			if (id_onWaitingVoiceMessage_Ljava_lang_String_IIII == IntPtr.Zero)
				id_onWaitingVoiceMessage_Ljava_lang_String_IIII = JNIEnv.GetMethodID (class_ref, "onWaitingVoiceMessage", "(Ljava/lang/String;IIII)V");
			IntPtr native_messageAccount = JNIEnv.NewString (messageAccount);
			// Same pattern as OnWaitingFaxMessage, against onWaitingVoiceMessage.
			JNIEnv.CallVoidMethod (Handle, id_onWaitingVoiceMessage_Ljava_lang_String_IIII, new JValue (native_messageAccount), new JValue (urgentNewMessageCount), new JValue (urgentOldMessageCount), new JValue (newMessageCount), new JValue (oldMessageCount));
			global::Android.Runtime.JNIEnv.DeleteLocalRef (native_messageAccount);
		}
	}
}
