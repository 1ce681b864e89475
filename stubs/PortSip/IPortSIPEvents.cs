// Stand-in for the SIP SDK (PortSIP VoIP SDK), which no package registry serves: the callback
// interface, exactly the callbacks SipBase implements. Where SipBase has two or three overloads
// the stand-in raises the one that does the work (see PortSipLib.cs).
using System.Collections;

namespace PortSIP
{
    public interface IPortSIPEvents
    {
        // Register
        void onRegisterSuccess(string statusText, int statusCode, string sipMessage);
        void onRegisterFailure(string statusText, int statusCode, string sipMessage);

        // Calls
        void onInviteIncoming(long sessionId, string callerDisplayName, string caller, string calleeDisplayName, string callee, string audioCodecNames, string videoCodecNames, bool existsAudio, bool existsVideo, string message);
        void onInviteTrying(long sessionId);
        void onInviteSessionProgress(long sessionId, string audioCodecNames, string videoCodecNames, bool existsEarlyMedia, bool existsAudio, bool existsVideo, string message);
        void onInviteRinging(long sessionId, string statusText, int statusCode);
        void onInviteRinging(long sessionId, string statusText, int statusCode, string message);
        void onInviteAnswered(long sessionId, string callerDisplayName, string caller, string calleeDisplayName, string callee, string audioCodecNames, string videoCodecNames, bool existsAudio, bool existsVideo, string message);
        void onInviteFailure(long sessionId, string reason, int code);
        void onInviteFailure(long sessionId, string reason, int code, string sipMessage);
        void onInviteFailure(long sessionId, string callerDisplayName, string caller, string calleeDisplayName, string callee, string reason, int code, string sipMessage);
        void onInviteUpdated(long sessionId, string audioCodecNames, string videoCodecNames, string screenCodecNames, bool existsAudio, bool existsVideo, bool existsScreen, string sipMessag);
        void onInviteConnected(long sessionId);
        void onInviteBeginingForward(string forwardTo);
        void onInviteClosed(long sessionId, string sipMessage);
        void onRemoteHold(long sessionId);
        void onRemoteUnHold(long sessionId, string audioCodecNames, string videoCodecNames, bool existsAudio, bool existsVideo);

        // Transfer
        void onReceivedRefer(long sessionId, long referId, string to, string referFrom, string referSipMessage);
        void onReferAccepted(long sessionId);
        void onReferRejected(long sessionId, string reason, int code);
        void onTransferTrying(long sessionId);
        void onTransferRinging(long sessionId);
        void onACTVTransferSuccess(long sessionId);
        void onACTVTransferFailure(long sessionId, string reason, int code);

        // Signalling, MWI, DTMF, INFO, OPTIONS
        void onReceivedSignaling(long sessionId, string signaling);
        void onSendingSignaling(long sessionId, string signaling);
        void onWaitingVoiceMessage(string messageAccount, int urgentNewMessageCount, int urgentOldMessageCount, int newMessageCount, int oldMessageCount);
        void onWaitingFaxMessage(string messageAccount, int urgentNewMessageCount, int urgentOldMessageCount, int newMessageCount, int oldMessageCount);
        void onRecvDtmfTone(long sessionId, int tone);
        void onRecvOptions(string optionsMessage);
        void onRecvInfo(string infoMessage);
        void onRecvNotifyOfSubscription(long sessionId, string notifyMessage, byte[] messageData, int messageDataLength);

        // Presence and subscriptions
        void onPresenceRecvSubscribe(long subscribeId, string fromDisplayName, string from, string subject);
        void onPresenceOnline(string fromDisplayName, string from, string stateText);
        void onPresenceOffline(string fromDisplayName, string from);
        void onDialogStateUpdated(string BLFMonitoredUri, string BLFDialogState, string BLFDialogId, string BLFDialogDirection);
        void onSubscriptionFailure(long subscribeId, int statusCode);
        void onSubscriptionTerminated(long subscribeId);

        // MESSAGE
        void onRecvMessage(long sessionId, string mimeType, string subMimeType, byte[] messageData, int messageDataLength);
        void onRecvOutOfDialogMessage(string fromDisplayName, string from, string toDisplayName, string to, string mimeType, string subMimeType, byte[] messageData, int messageDataLength, string sipMessage);
        void onSendMessageSuccess(long sessionId, long messageId);
        void onSendMessageSuccess(long sessionId, long messageId, string sipMessage);
        void onSendMessageFailure(long sessionId, long messageId, string reason, int code);
        void onSendMessageFailure(long sessionId, long messageId, string reason, int code, string sipMessage);
        void onSendOutOfDialogMessageSuccess(long messageId, string fromDisplayName, string from, string toDisplayName, string to);
        void onSendOutOfDialogMessageSuccess(long messageId, string fromDisplayName, string from, string toDisplayName, string to, string sipMessage);
        void onSendOutOfDialogMessageFailure(long messageId, string fromDisplayName, string from, string toDisplayName, string to, string reason, int code);
        void onSendOutOfDialogMessageFailure(long messageId, string fromDisplayName, string from, string toDisplayName, string to, string reason, int code, string sipMessage);

        // Media (the stand-in has none and never raises these)
        void onPlayFileFinished(long sessionId, string fileName);
        void onStatistics(long sessionId, string stat);
        void onAudioDeviceChanged(AUDIO_DEVICE currentAudioDevice, ICollection availableAudioDevices);
        void onAudioFocusChange(int focusChange);
        void onRTPPacketCallback(long sessionId, int mediaType, DIRECTION_MODE direction, byte[] RTPPacket, int packetSize);
        void onReceivedRTPPacket(long sessionId, bool isAudio, byte[] RTPPacket, int packetSize);
        void onSendingRtpPacket(long sessionId, bool isAudio, byte[] RTPPacket, int packetSize);
        void onAudioRawCallback(long sessionId, int callbackType, byte[] data, int dataLength, int samplingFreqHz);
        int onVideoRawCallback(long sessionId, int callbackType, int width, int height, byte[] data, int dataLength);
    }
}
