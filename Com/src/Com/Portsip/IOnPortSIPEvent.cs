/*
 * Declares the managed faces of four Java types so .NET code can call or implement them through
 * JNI: a large SIP event callback interface and three WebRTC types for an EGL context handle,
 * reference counting and video frame delivery. Each interface's Register attribute names an
 * invoker class. When Java hands managed code an object of one of these types, the runtime wraps
 * it in that invoker, whose methods forward each call back across JNI. Each member's Register
 * pairs the Java method name and its JNI type signature with a connector string. The connector
 * names a handler getter and the type and assembly that hold it.
 */
using System;
using Android.Runtime;

namespace Com.Portsip {


	/// <summary>
	/// The empty signature plus the invoker's type name lets the runtime wrap any Java object
	/// implementing com/portsip/OnPortSIPEvent in IOnPortSIPEventInvoker. Deriving from
	/// IJavaPeerable means a managed implementation must also be a Java peer, usually by
	/// subclassing Java.Lang.Object.
	/// </summary>
	[Register ("com/portsip/OnPortSIPEvent", "", "Com.Portsip.IOnPortSIPEventInvoker")]
	public interface IOnPortSIPEvent : IJavaObject, global::Java.Interop.IJavaPeerable {

		/// <summary>
		/// Read the JNI signature left to right: (JLjava/lang/String;I)V is long, String, int,
		/// returning void, which is why sessionId is long and code is int. Renaming a parameter is
		/// harmless. Changing a type or the order means changing this signature string and the
		/// invoker's lookup string together, or the JNI lookup by that signature will not find the
		/// Java method.
		/// </summary>
		[Register ("onACTVTransferFailure", "(JLjava/lang/String;I)V", "GetOnACTVTransferFailure_JLjava_lang_String_IHandler:Com.Portsip.IOnPortSIPEventInvoker, PortSip.Android")]
		void OnACTVTransferFailure (long sessionId, string? reason, int code);

		/// <summary>
		/// A lone J means the callback carries only the session id as a Java long.
		/// </summary>
		[Register ("onACTVTransferSuccess", "(J)V", "GetOnACTVTransferSuccess_JHandler:Com.Portsip.IOnPortSIPEventInvoker, PortSip.Android")]
		void OnACTVTransferSuccess (long sessionId);

		/// <summary>
		/// java.util.Set surfaces here as an ICollection of AudioDevice. In the JNI name
		/// PortSipEnumDefine$AudioDevice, the $ marks AudioDevice as a type nested in
		/// PortSipEnumDefine.
		/// </summary>
		[Register ("onAudioDeviceChanged", "(Lcom/portsip/PortSipEnumDefine$AudioDevice;Ljava/util/Set;)V", "GetOnAudioDeviceChanged_Lcom_portsip_PortSipEnumDefine_AudioDevice_Ljava_util_Set_Handler:Com.Portsip.IOnPortSIPEventInvoker, PortSip.Android")]
		void OnAudioDeviceChanged (Com.Portsip.PortSipEnumDefine.AudioDevice audioDevice, global::System.Collections.Generic.ICollection<Com.Portsip.PortSipEnumDefine.AudioDevice>? devices);

		/// <summary>
		/// (JI[BII)V traces as long sessionId, int enum_direction, byte[] data, int dataLength, int
		/// samplingFreqHz. [B is a Java byte array, and its length travels in a separate int that
		/// the interface does not tie to data.Length.
		/// </summary>
		[Register ("onAudioRawCallback", "(JI[BII)V", "GetOnAudioRawCallback_JIarrayBIIHandler:Com.Portsip.IOnPortSIPEventInvoker, PortSip.Android")]
		void OnAudioRawCallback (long sessionId, int enum_direction, byte[]? data, int dataLength, int samplingFreqHz);

		/// <summary>
		/// Four Java strings and no session id; the parameter names keep the Java spelling,
		/// including the upper-case prefix.
		/// </summary>
		[Register ("onDialogStateUpdated", "(Ljava/lang/String;Ljava/lang/String;Ljava/lang/String;Ljava/lang/String;)V", "GetOnDialogStateUpdated_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_Handler:Com.Portsip.IOnPortSIPEventInvoker, PortSip.Android")]
		void OnDialogStateUpdated (string? BLFMonitoredUri, string? BLFDialogState, string? BLFDialogId, string? BLFDialogDirection);

		/// <summary>
		/// The ZZ pair is the two booleans existsAudio and existsVideo, placed after six strings
		/// and before sipMessage. OnInviteIncoming below has the identical signature, so the two
		/// differ only in the Java method name.
		/// </summary>
		[Register ("onInviteAnswered", "(JLjava/lang/String;Ljava/lang/String;Ljava/lang/String;Ljava/lang/String;Ljava/lang/String;Ljava/lang/String;ZZLjava/lang/String;)V", "GetOnInviteAnswered_JLjava_lang_String_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_ZZLjava_lang_String_Handler:Com.Portsip.IOnPortSIPEventInvoker, PortSip.Android")]
		void OnInviteAnswered (long sessionId, string? callerDisplayName, string? caller, string? calleeDisplayName, string? callee, string? audioCodecs, string? videoCodecs, bool existsAudio, bool existsVideo, string? sipMessage);

		/// <summary>
		/// A single-string callback that, unlike most invite events, carries no session id.
		/// </summary>
		[Register ("onInviteBeginingForward", "(Ljava/lang/String;)V", "GetOnInviteBeginingForward_Ljava_lang_String_Handler:Com.Portsip.IOnPortSIPEventInvoker, PortSip.Android")]
		void OnInviteBeginingForward (string? forwardTo);

		/// <summary>
		/// The session id plus the raw SIP message text, both passed through unchanged.
		/// </summary>
		[Register ("onInviteClosed", "(JLjava/lang/String;)V", "GetOnInviteClosed_JLjava_lang_String_Handler:Com.Portsip.IOnPortSIPEventInvoker, PortSip.Android")]
		void OnInviteClosed (long sessionId, string? sipMessage);

		[Register ("onInviteConnected", "(J)V", "GetOnInviteConnected_JHandler:Com.Portsip.IOnPortSIPEventInvoker, PortSip.Android")]
		void OnInviteConnected (long sessionId);

		/// <summary>
		/// A failure callback pairing a reason string with an int code, with the raw SIP message
		/// added last: (JLjava/lang/String;ILjava/lang/String;)V.
		/// </summary>
		[Register ("onInviteFailure", "(JLjava/lang/String;ILjava/lang/String;)V", "GetOnInviteFailure_JLjava_lang_String_ILjava_lang_String_Handler:Com.Portsip.IOnPortSIPEventInvoker, PortSip.Android")]
		void OnInviteFailure (long sessionId, string? reason, int code, string? sipMessage);

		[Register ("onInviteIncoming", "(JLjava/lang/String;Ljava/lang/String;Ljava/lang/String;Ljava/lang/String;Ljava/lang/String;Ljava/lang/String;ZZLjava/lang/String;)V", "GetOnInviteIncoming_JLjava_lang_String_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_ZZLjava_lang_String_Handler:Com.Portsip.IOnPortSIPEventInvoker, PortSip.Android")]
		void OnInviteIncoming (long sessionId, string? callerDisplayName, string? caller, string? calleeDisplayName, string? callee, string? audioCodecs, string? videoCodecs, bool existsAudio, bool existsVideo, string? sipMessage);

		/// <summary>
		/// Same signature shape as OnInviteFailure, with statusCode as the int sitting between the
		/// two strings.
		/// </summary>
		[Register ("onInviteRinging", "(JLjava/lang/String;ILjava/lang/String;)V", "GetOnInviteRinging_JLjava_lang_String_ILjava_lang_String_Handler:Com.Portsip.IOnPortSIPEventInvoker, PortSip.Android")]
		void OnInviteRinging (long sessionId, string? statusText, int statusCode, string? sipMessage);

		/// <summary>
		/// ZZZ maps to existsEarlyMedia, existsAudio and existsVideo in that order, after the two
		/// codec strings.
		/// </summary>
		[Register ("onInviteSessionProgress", "(JLjava/lang/String;Ljava/lang/String;ZZZLjava/lang/String;)V", "GetOnInviteSessionProgress_JLjava_lang_String_Ljava_lang_String_ZZZLjava_lang_String_Handler:Com.Portsip.IOnPortSIPEventInvoker, PortSip.Android")]
		void OnInviteSessionProgress (long sessionId, string? audioCodecs, string? videoCodecs, bool existsEarlyMedia, bool existsAudio, bool existsVideo, string? sipMessage);

		[Register ("onInviteTrying", "(J)V", "GetOnInviteTrying_JHandler:Com.Portsip.IOnPortSIPEventInvoker, PortSip.Android")]
		void OnInviteTrying (long sessionId);

		/// <summary>
		/// Adds a third codec string and a third boolean for screen media, giving three
		/// Ljava/lang/String; entries before ZZZ and one after.
		/// </summary>
		[Register ("onInviteUpdated", "(JLjava/lang/String;Ljava/lang/String;Ljava/lang/String;ZZZLjava/lang/String;)V", "GetOnInviteUpdated_JLjava_lang_String_Ljava_lang_String_Ljava_lang_String_ZZZLjava_lang_String_Handler:Com.Portsip.IOnPortSIPEventInvoker, PortSip.Android")]
		void OnInviteUpdated (long sessionId, string? audioCodecs, string? videoCodecs, string screenCodecs, bool existsAudio, bool existsVideo, bool existsScreen, string? sipMessage);

		/// <summary>
		/// The session id plus the finished file's name as a Java string.
		/// </summary>
		[Register ("onPlayAudioFileFinished", "(JLjava/lang/String;)V", "GetOnPlayAudioFileFinished_JLjava_lang_String_Handler:Com.Portsip.IOnPortSIPEventInvoker, PortSip.Android")]
		void OnPlayAudioFileFinished (long sessionId, string? fileName);

		[Register ("onPlayVideoFileFinished", "(J)V", "GetOnPlayVideoFileFinished_JHandler:Com.Portsip.IOnPortSIPEventInvoker, PortSip.Android")]
		void OnPlayVideoFileFinished (long sessionId);

		/// <summary>
		/// Presence callbacks take only strings, no long id. The online variant below adds a third
		/// string for the state text.
		/// </summary>
		[Register ("onPresenceOffline", "(Ljava/lang/String;Ljava/lang/String;)V", "GetOnPresenceOffline_Ljava_lang_String_Ljava_lang_String_Handler:Com.Portsip.IOnPortSIPEventInvoker, PortSip.Android")]
		void OnPresenceOffline (string? fromDisplayName, string? from);

		[Register ("onPresenceOnline", "(Ljava/lang/String;Ljava/lang/String;Ljava/lang/String;)V", "GetOnPresenceOnline_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_Handler:Com.Portsip.IOnPortSIPEventInvoker, PortSip.Android")]
		void OnPresenceOnline (string? fromDisplayName, string? from, string? stateText);

		/// <summary>
		/// Subscription-related callbacks lead with subscribeId rather than sessionId; both are
		/// Java longs.
		/// </summary>
		[Register ("onPresenceRecvSubscribe", "(JLjava/lang/String;Ljava/lang/String;Ljava/lang/String;)V", "GetOnPresenceRecvSubscribe_JLjava_lang_String_Ljava_lang_String_Ljava_lang_String_Handler:Com.Portsip.IOnPortSIPEventInvoker, PortSip.Android")]
		void OnPresenceRecvSubscribe (long subscribeId, string? fromDisplayName, string? from, string? subject);

		/// <summary>
		/// (JII[BI)V traces as sessionId, then mediaType and enum_direction as plain ints, the
		/// packet bytes and packetSize.
		/// </summary>
		[Register ("onRTPPacketCallback", "(JII[BI)V", "GetOnRTPPacketCallback_JIIarrayBIHandler:Com.Portsip.IOnPortSIPEventInvoker, PortSip.Android")]
		void OnRTPPacketCallback (long sessionId, int mediaType, int enum_direction, byte[]? RTPPacket, int packetSize);

		/// <summary>
		/// JJ means two leading longs, sessionId and referId, followed by three strings.
		/// </summary>
		[Register ("onReceivedRefer", "(JJLjava/lang/String;Ljava/lang/String;Ljava/lang/String;)V", "GetOnReceivedRefer_JJLjava_lang_String_Ljava_lang_String_Ljava_lang_String_Handler:Com.Portsip.IOnPortSIPEventInvoker, PortSip.Android")]
		void OnReceivedRefer (long sessionId, long referId, string? to, string? from, string? referSipMessage);

		/// <summary>
		/// OnReceivedSignaling and OnSendingSignaling share (JLjava/lang/String;)V: a session id
		/// and one message string.
		/// </summary>
		[Register ("onReceivedSignaling", "(JLjava/lang/String;)V", "GetOnReceivedSignaling_JLjava_lang_String_Handler:Com.Portsip.IOnPortSIPEventInvoker, PortSip.Android")]
		void OnReceivedSignaling (long sessionId, string? message);

		/// <summary>
		/// The tone is a plain Java int. Its meaning is defined by the Java side, not by this
		/// declaration.
		/// </summary>
		[Register ("onRecvDtmfTone", "(JI)V", "GetOnRecvDtmfTone_JIHandler:Com.Portsip.IOnPortSIPEventInvoker, PortSip.Android")]
		void OnRecvDtmfTone (long sessionId, int tone);

		[Register ("onRecvInfo", "(Ljava/lang/String;)V", "GetOnRecvInfo_Ljava_lang_String_Handler:Com.Portsip.IOnPortSIPEventInvoker, PortSip.Android")]
		void OnRecvInfo (string? infoMessage);

		/// <summary>
		/// The two MIME type strings precede the payload, which comes as bytes plus a separate
		/// length rather than as a string.
		/// </summary>
		[Register ("onRecvMessage", "(JLjava/lang/String;Ljava/lang/String;[BI)V", "GetOnRecvMessage_JLjava_lang_String_Ljava_lang_String_arrayBIHandler:Com.Portsip.IOnPortSIPEventInvoker, PortSip.Android")]
		void OnRecvMessage (long sessionId, string? mimeType, string? subMimeType, byte[]? messageData, int messageDataLength);

		/// <summary>
		/// (JLjava/lang/String;[BI)V carries a long subscription id, a text string, then the raw
		/// bytes and their count.
		/// </summary>
		[Register ("onRecvNotifyOfSubscription", "(JLjava/lang/String;[BI)V", "GetOnRecvNotifyOfSubscription_JLjava_lang_String_arrayBIHandler:Com.Portsip.IOnPortSIPEventInvoker, PortSip.Android")]
		void OnRecvNotifyOfSubscription (long subscribeId, string? notifyMessage, byte[]? messageData, int messageDataLength);

		[Register ("onRecvOptions", "(Ljava/lang/String;)V", "GetOnRecvOptions_Ljava_lang_String_Handler:Com.Portsip.IOnPortSIPEventInvoker, PortSip.Android")]
		void OnRecvOptions (string? optionsMessage);

		/// <summary>
		/// The only byte-array callback with a string after the length: [BI is followed by
		/// Ljava/lang/String; for sipMessage, after six leading strings.
		/// </summary>
		[Register ("onRecvOutOfDialogMessage", "(Ljava/lang/String;Ljava/lang/String;Ljava/lang/String;Ljava/lang/String;Ljava/lang/String;Ljava/lang/String;[BILjava/lang/String;)V", "GetOnRecvOutOfDialogMessage_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_arrayBILjava_lang_String_Handler:Com.Portsip.IOnPortSIPEventInvoker, PortSip.Android")]
		void OnRecvOutOfDialogMessage (string? fromDisplayName, string? from, string? toDisplayName, string? to, string? mimeType, string? subMimeType, byte[]? messageData, int messageDataLength, string? sipMessage);

		[Register ("onReferAccepted", "(J)V", "GetOnReferAccepted_JHandler:Com.Portsip.IOnPortSIPEventInvoker, PortSip.Android")]
		void OnReferAccepted (long sessionId);

		/// <summary>
		/// Carries the same (JLjava/lang/String;I)V signature as OnACTVTransferFailure.
		/// </summary>
		[Register ("onReferRejected", "(JLjava/lang/String;I)V", "GetOnReferRejected_JLjava_lang_String_IHandler:Com.Portsip.IOnPortSIPEventInvoker, PortSip.Android")]
		void OnReferRejected (long sessionId, string? reason, int code);

		/// <summary>
		/// Registration success and failure share one signature, (String, int, String), with no
		/// session id.
		/// </summary>
		[Register ("onRegisterFailure", "(Ljava/lang/String;ILjava/lang/String;)V", "GetOnRegisterFailure_Ljava_lang_String_ILjava_lang_String_Handler:Com.Portsip.IOnPortSIPEventInvoker, PortSip.Android")]
		void OnRegisterFailure (string? reason, int code, string? sipMessage);

		[Register ("onRegisterSuccess", "(Ljava/lang/String;ILjava/lang/String;)V", "GetOnRegisterSuccess_Ljava_lang_String_ILjava_lang_String_Handler:Com.Portsip.IOnPortSIPEventInvoker, PortSip.Android")]
		void OnRegisterSuccess (string? reason, int code, string? sipMessage);

		[Register ("onRemoteHold", "(J)V", "GetOnRemoteHold_JHandler:Com.Portsip.IOnPortSIPEventInvoker, PortSip.Android")]
		void OnRemoteHold (long sessionId);

		/// <summary>
		/// Unlike OnRemoteHold, this also carries the two codec strings and two media booleans:
		/// (JLjava/lang/String;Ljava/lang/String;ZZ)V.
		/// </summary>
		[Register ("onRemoteUnHold", "(JLjava/lang/String;Ljava/lang/String;ZZ)V", "GetOnRemoteUnHold_JLjava_lang_String_Ljava_lang_String_ZZHandler:Com.Portsip.IOnPortSIPEventInvoker, PortSip.Android")]
		void OnRemoteUnHold (long sessionId, string? audioCodecs, string? videoCodecs, bool existsAudio, bool existsVideo);

		/// <summary>
		/// Two leading longs, sessionId and messageId, then the reason string and int code.
		/// </summary>
		[Register ("onSendMessageFailure", "(JJLjava/lang/String;I)V", "GetOnSendMessageFailure_JJLjava_lang_String_IHandler:Com.Portsip.IOnPortSIPEventInvoker, PortSip.Android")]
		void OnSendMessageFailure (long sessionId, long messageId, string? reason, int code);

		[Register ("onSendMessageSuccess", "(JJ)V", "GetOnSendMessageSuccess_JJHandler:Com.Portsip.IOnPortSIPEventInvoker, PortSip.Android")]
		void OnSendMessageSuccess (long sessionId, long messageId);

		/// <summary>
		/// Leads with messageId and has no session id, followed by four address strings, the reason
		/// and the int code.
		/// </summary>
		[Register ("onSendOutOfDialogMessageFailure", "(JLjava/lang/String;Ljava/lang/String;Ljava/lang/String;Ljava/lang/String;Ljava/lang/String;I)V", "GetOnSendOutOfDialogMessageFailure_JLjava_lang_String_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_IHandler:Com.Portsip.IOnPortSIPEventInvoker, PortSip.Android")]
		void OnSendOutOfDialogMessageFailure (long messageId, string? fromDisplayName, string? from, string? toDisplayName, string? to, string? reason, int code);

		[Register ("onSendOutOfDialogMessageSuccess", "(JLjava/lang/String;Ljava/lang/String;Ljava/lang/String;Ljava/lang/String;)V", "GetOnSendOutOfDialogMessageSuccess_JLjava_lang_String_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_Handler:Com.Portsip.IOnPortSIPEventInvoker, PortSip.Android")]
		void OnSendOutOfDialogMessageSuccess (long messageId, string? fromDisplayName, string? from, string? toDisplayName, string? to);

		[Register ("onSendingSignaling", "(JLjava/lang/String;)V", "GetOnSendingSignaling_JLjava_lang_String_Handler:Com.Portsip.IOnPortSIPEventInvoker, PortSip.Android")]
		void OnSendingSignaling (long sessionId, string? message);

		/// <summary>
		/// A subscription failure takes only a long id and an int status code, with no reason text.
		/// </summary>
		[Register ("onSubscriptionFailure", "(JI)V", "GetOnSubscriptionFailure_JIHandler:Com.Portsip.IOnPortSIPEventInvoker, PortSip.Android")]
		void OnSubscriptionFailure (long subscribeId, int statusCode);

		[Register ("onSubscriptionTerminated", "(J)V", "GetOnSubscriptionTerminated_JHandler:Com.Portsip.IOnPortSIPEventInvoker, PortSip.Android")]
		void OnSubscriptionTerminated (long subscribeId);

		[Register ("onTransferRinging", "(J)V", "GetOnTransferRinging_JHandler:Com.Portsip.IOnPortSIPEventInvoker, PortSip.Android")]
		void OnTransferRinging (long sessionId);

		[Register ("onTransferTrying", "(J)V", "GetOnTransferTrying_JHandler:Com.Portsip.IOnPortSIPEventInvoker, PortSip.Android")]
		void OnTransferTrying (long sessionId);

		/// <summary>
		/// (JIII[BI)V: three ints, enum_direction, width and height, come before the frame bytes
		/// and their length.
		/// </summary>
		[Register ("onVideoRawCallback", "(JIII[BI)V", "GetOnVideoRawCallback_JIIIarrayBIHandler:Com.Portsip.IOnPortSIPEventInvoker, PortSip.Android")]
		void OnVideoRawCallback (long sessionId, int enum_direction, int width, int height, byte[]? data, int dataLength);

		/// <summary>
		/// The fax and voice variants share (Ljava/lang/String;IIII)V: one account string, then
		/// four int counts in urgent-new, urgent-old, new, old order.
		/// </summary>
		[Register ("onWaitingFaxMessage", "(Ljava/lang/String;IIII)V", "GetOnWaitingFaxMessage_Ljava_lang_String_IIIIHandler:Com.Portsip.IOnPortSIPEventInvoker, PortSip.Android")]
		void OnWaitingFaxMessage (string? messageAccount, int urgentNewMessageCount, int urgentOldMessageCount, int newMessageCount, int oldMessageCount);

		[Register ("onWaitingVoiceMessage", "(Ljava/lang/String;IIII)V", "GetOnWaitingVoiceMessage_Ljava_lang_String_IIIIHandler:Com.Portsip.IOnPortSIPEventInvoker, PortSip.Android")]
		void OnWaitingVoiceMessage (string? messageAccount, int urgentNewMessageCount, int urgentOldMessageCount, int newMessageCount, int oldMessageCount);
	}
}

namespace Org.Webrtc {

	/// <java-name>
	/// org/webrtc/EglBase$Context
	/// </java-name>
	[global::Android.Runtime.Register ("org/webrtc/EglBase$Context", "", "Org.Webrtc.IEglBaseContextInvoker")]
	public interface IEglBaseContext : global::Android.Runtime.IJavaObject, global::Java.Interop.IJavaPeerable {

		/// <java-name>
		/// getNativeEglContext
		/// </java-name>
		long NativeEglContext {
			// The Register sits on the getter because Java exposes a getNativeEglContext method.
			// ()J means no arguments and a Java long result.
			[global::Android.Runtime.Register ("getNativeEglContext", "()J", "GetGetNativeEglContextHandler:Org.Webrtc.IEglBaseContextInvoker, PortSip.Android")]
			get;
		}
	}

	/// <java-name>
	/// org/webrtc/RefCounted
	/// </java-name>
	[global::Android.Runtime.Register ("org/webrtc/RefCounted", "", "Org.Webrtc.IRefCountedInvoker")]
	public interface IRefCounted : global::Android.Runtime.IJavaObject, global::Java.Interop.IJavaPeerable {

		/// <java-name>
		/// release
		/// </java-name>
		[global::Android.Runtime.Register ("release", "()V", "GetReleaseHandler:Org.Webrtc.IRefCountedInvoker, PortSip.Android")]
		void Release ();

		/// <java-name>
		/// retain
		/// </java-name>
		[global::Android.Runtime.Register ("retain", "()V", "GetRetainHandler:Org.Webrtc.IRefCountedInvoker, PortSip.Android")]
		void Retain ();
	}

	/// <java-name>
	/// org/webrtc/VideoSink
	/// </java-name>
	[global::Android.Runtime.Register ("org/webrtc/VideoSink", "", "Org.Webrtc.IVideoSinkInvoker")]
	public interface IVideoSink : global::Android.Runtime.IJavaObject, global::Java.Interop.IJavaPeerable {

		/// <java-name>
		/// onFrame
		/// </java-name>
		[global::Android.Runtime.Register ("onFrame", "(Lorg/webrtc/VideoFrame;)V", "GetOnFrame_Lorg_webrtc_VideoFrame_Handler:Org.Webrtc.IVideoSinkInvoker, PortSip.Android")]
		void OnFrame (global::Org.Webrtc.VideoFrame? frame);
	}
}
