// Stand-in for the SIP SDK (PortSIP VoIP SDK), which no package registry serves: the SDK object,
// with the members that the apps call. Signalling is real: plain SIP text (RFC 3261) over UDP,
// from the local port that initialize binds to the server that setUser names (OPTIONS go to the
// address they name); a REGISTER challenged for digest credentials is sent again with the
// password. Media: RTP that a call's far end sends to the call's audio port raises
// onReceivedRTPPacket, and sendDtmf sends RFC 2833 events there; startRecord records the far end's
// audio (G.711 RTP decoded), or for an outgoing-only recording the device's silent microphone for its
// time, into the file the app names, as 16-bit PCM WAV data whatever format is
// asked (the stand-in has no MP3/AMR encoder); audio, video, codecs, devices and QoS are a device:
// those calls are accepted and do nothing. TLS/TCP are not spoken: every transport is UDP.
// Conventions as the SDK: 0 = success, negative = error; session and message ids are positive.
// Callbacks come on the stand-in's event thread, in the order raised, once the calls that caused them have
// returned (the callers marshal to their main thread); onReceivedRTPPacket on the call's RTP thread.
// Of SipBase's overloaded callbacks the stand-in raises onInviteRinging(id, text, code) and the
// fullest form (with sipMessage) of onInviteFailure / onSendMessage* / onSendOutOfDialogMessage*.
using System;
using System.Collections.Generic;
using System.Text;

namespace PortSIP
{
    public partial class PortSipLib
    {
        /// <param name="context">the Android Context / Service of the app (unused)</param>
        public PortSipLib(object context, IPortSIPEvents events)
        {
            _events = events;
        }

        #region Initialize, licence, user, register

        /// <summary>Binds the UDP port (localIP "0.0.0.0" = any) and starts the receive thread.</summary>
        public int initialize(TRANSPORT_TYPE transport, string localIP, int localSIPPort, PORTSIP_LOG_LEVEL logLevel,
            string logFilePath, int maxCallLines, string sipAgent, int audioDeviceLayer, int videoDeviceLayer,
            string TLSCertificatesRootPath, string TLSCipherList, bool verifyTLSCertificate, string dnsServers)
        {
            lock (_lock)
                return Open(localIP, localSIPPort, sipAgent);
        }

        public void unInitialize()
        {
            Close();
        }

        /// <summary>The stand-in has no licence to accept: always the SDK's wrong-key code.</summary>
        public int setLicenseKey(string key)
        {
            return ERROR_CODES.ECoreWrongLicenseKey;
        }

        /// <summary>Account and server. All requests except OPTIONS go to outboundServer if given, else to sipServer.
        /// authName and password answer the server's digest challenge (RFC 2617) to a REGISTER.</summary>
        public int setUser(string userName, string displayName, string authName, string password, string userDomain,
            string sipServer, int sipServerPort, string stunServer, int stunServerPort, string outboundServer, int outboundServerPort)
        {
            lock (_lock)
            {
                _authName = string.IsNullOrEmpty(authName) ? userName : authName;
                _password = password ?? "";
                return SetUser(userName, displayName, userDomain, sipServer, sipServerPort, outboundServer, outboundServerPort);
            }
        }

        /// <summary>REGISTER; onRegisterSuccess / onRegisterFailure follow. Refreshed before expiry;
        /// a failed attempt is repeated retryTimes times before onRegisterFailure.</summary>
        public int registerServer(int expires, int retryTimes)
        {
            return (int)Do(work => Register(expires, retryTimes, work));
        }

        /// <summary>REGISTER again now (expires 0 = the expiry given to registerServer).</summary>
        public int refreshRegistration(int expires)
        {
            return (int)Do(work => Register(expires > 0 ? expires : _regExpires, _regRetries, work));
        }

        /// <summary>REGISTER with Expires 0 and no more refreshes.</summary>
        public int unRegisterServer(int waitMS)
        {
            return (int)Do(work => Unregister(work));
        }

        #endregion

        #region Headers added to outgoing messages

        /// <summary>
        /// Adds a header to the outgoing messages of sessionId (-1 = all, out-of-dialog included) and
        /// methodName ("ALL" = every method); msgType 1 = requests, 2 = responses, other = both.
        /// A header of the same name already in the message (CSeq, Call-ID ...) gets this value, except
        /// the Call-ID of a call's messages (INVITE, re-INVITE, ACK, BYE, CANCEL ...), which stays the call's.
        /// Adding the same header again changes its value. Returns the header id.
        /// </summary>
        public long addSipMessageHeader(long sessionId, string methodName, int msgType, string headerName, string headerValue)
        {
            lock (_lock)
            {
                var h = FindAdded(sessionId, methodName, msgType, headerName);
                if (h == null)
                {
                    h = new AddedHeader { Id = NextId(), SessionId = sessionId, Method = methodName, MsgType = msgType, Name = headerName };
                    _added.Add(h);
                }
                h.Value = headerValue;
                return h.Id;
            }
        }

        /// <summary>Changes the value of a header added before; negative when there is none.</summary>
        public long modifySipMessageHeader(long sessionId, string methodName, int msgType, string headerName, string headerValue)
        {
            lock (_lock)
            {
                var h = FindAdded(sessionId, methodName, msgType, headerName);
                if (h == null)
                    return Failed;
                h.Value = headerValue;
                return h.Id;
            }
        }

        public int removeAddedSipMessageHeader(long addedSipMessageId)
        {
            lock (_lock)
                return _added.RemoveAll(h => h.Id == addedSipMessageId) > 0 ? 0 : Failed;
        }

        public void clearAddedSipMessageHeaders()
        {
            lock (_lock)
                _added.Clear();
        }

        #endregion

        #region Messages and OPTIONS

        /// <summary>Out-of-dialog MESSAGE; returns the message id that
        /// onSendOutOfDialogMessageSuccess / onSendOutOfDialogMessageFailure carry.</summary>
        public long sendOutOfDialogMessage(string to, string mimeType, string subMimeType, bool isSMS, byte[] message, int messageLength)
        {
            return Do(work => SendOutOfDialogMessage(to, mimeType + "/" + subMimeType, Body(message, messageLength), work));
        }

        /// <summary>MESSAGE inside a call; returns the message id that onSendMessageSuccess / onSendMessageFailure carry.</summary>
        public long sendMessage(long sessionId, string mimeType, string subMimeType, byte[] message, int messageLength)
        {
            return Do(work => SendDialogMessage(sessionId, mimeType + "/" + subMimeType, Body(message, messageLength), work));
        }

        /// <summary>OPTIONS to the address in "to"; the answer comes to onReceivedSignaling.</summary>
        public int sendOptions(string to, string sdp)
        {
            return (int)Do(work => SendOptions(to, sdp, work));
        }

        /// <summary>Send / receive signalling callbacks (onSendingSignaling / onReceivedSignaling); both off until enabled.</summary>
        public int enableCallbackSignaling(bool enableSending, bool enableReceived)
        {
            _signalingSending = enableSending;
            _signalingReceived = enableReceived;
            return 0;
        }

        #endregion

        #region Calls

        /// <summary>INVITE; returns the session id. onInviteTrying / onInviteRinging / onInviteAnswered +
        /// onInviteConnected or onInviteFailure follow.</summary>
        public long call(string callee, bool sendSdp, bool videoCall)
        {
            return Do(work => Call(callee, sendSdp, videoCall, work));
        }

        /// <summary>200 OK to an incoming INVITE; onInviteConnected follows on the ACK.</summary>
        public int answerCall(long sessionId, bool videoCall)
        {
            return (int)Do(work => Answer(sessionId, videoCall, work));
        }

        /// <summary>Final response (code) to an incoming INVITE not answered yet.</summary>
        public int rejectCall(long sessionId, int code)
        {
            return (int)Do(work => Reject(sessionId, code, work));
        }

        /// <summary>BYE for a call, CANCEL for an outgoing call not answered yet, 603 for an incoming one.</summary>
        public int hangUp(long sessionId)
        {
            return (int)Do(work => HangUp(sessionId, work));
        }

        /// <summary>re-INVITE with the media switched as asked.</summary>
        public int updateCall(long sessionId, bool enableAudio, bool enableVideo)
        {
            return (int)Do(work => ReInvite(sessionId, enableAudio, enableVideo, "sendrecv", work));
        }

        /// <summary>re-INVITE with a=sendonly.</summary>
        public int hold(long sessionId)
        {
            return (int)Do(work => ReInvite(sessionId, true, null, "sendonly", work));
        }

        /// <summary>re-INVITE with a=sendrecv.</summary>
        public int unHold(long sessionId)
        {
            return (int)Do(work => ReInvite(sessionId, true, null, "sendrecv", work));
        }

        /// <summary>DTMF digit (0-9, 10 = *, 11 = #, 12-15 = A-D) as RFC 2833 events to the far end's media
        /// address, or as SIP INFO (application/dtmf-relay).</summary>
        public int sendDtmf(long sessionId, DTMF_METHOD dtmfMethod, int code, int dtmfDuration, bool playDtmfTone)
        {
            return (int)Do(work => SendDtmf(sessionId, dtmfMethod, code, dtmfDuration, work));
        }

        #endregion

        #region Codecs (kept for the SDP; no media)

        public int addAudioCodec(AUDIOCODEC_TYPE codecType)
        {
            lock (_lock)
                if (!_audioCodecs.Contains(codecType))
                    _audioCodecs.Add(codecType);
            return 0;
        }

        public int addVideoCodec(VIDEOCODEC_TYPE codecType)
        {
            lock (_lock)
                if (!_videoCodecs.Contains(codecType))
                    _videoCodecs.Add(codecType);
            return 0;
        }

        public void clearAudioCodec()
        {
            lock (_lock)
                _audioCodecs.Clear();
        }

        public void clearVideoCodec()
        {
            lock (_lock)
                _videoCodecs.Clear();
        }

        public bool isVideoCodecEmpty()
        {
            lock (_lock)
                return _videoCodecs.Count == 0;
        }

        public int setAudioCodecPayloadType(AUDIOCODEC_TYPE codecType, int payloadType)
        {
            lock (_lock)
                _payloadTypes[codecType] = payloadType;
            return 0;
        }

        public int setRtpPortRange(int minimumRtpPort, int maximumRtpPort)
        {
            _rtpPort = minimumRtpPort;
            return 0;
        }

        #endregion

        #region Device: accepted, nothing happens

        public int enableRport(bool enable) => 0;
        public int enable3GppTags(bool enable) => 0;
        public int enableAutoCheckMwi(bool state) => 0;
        public int setSrtpPolicy(SRTP_POLICY policy) => 0;
        public int setAudioSamples(int ptime, int maxPtime) => 0;
        public int setAudioBitrate(long sessionId, AUDIOCODEC_TYPE codecType, int bitrateKbps) => 0;
        public int enableAEC(bool enable) => 0;
        public int enableAGC(bool enable) => 0;
        public int enableANS(bool enable) => 0;
        public int enableCNG(bool enable) => 0;
        public int enableVAD(bool enable) => 0;
        public int enableAudioQos(bool state) => 0;
        public int enableVideoQos(bool state) => 0;
        public int enableVideoHardwareCodec(bool enableHWEncoder, bool enableHWDecoder) => 0;
        public int setVideoDeviceId(int deviceId) => 0;
        public int setVideoNackStatus(bool state) => 0;
        public int setVideoResolution(int width, int height) => 0;
        public int setVideoCodecParameter(VIDEOCODEC_TYPE codecType, string parameter) => 0;
        public int setVideoBitrate(long sessionId, int bitrateKbps) => 0;
        public int setVideoFrameRate(long sessionId, int frameRate) => 0;
        public int setVideoOrientation(int rotation) => 0;
        public int setVideoCropAndScale(bool enable) => 0;
        /// <param name="view">the app's video view (any type)</param>
        public int setRemoteVideoWindow(long sessionId, object view) => 0;
        /// <param name="view">the app's video view (any type)</param>
        public int displayLocalVideo(bool state, bool mirror, object view) => 0;
        public int sendVideo(long sessionId, bool sendState) => 0;
        public int muteSession(long sessionId, bool muteIncomingAudio, bool muteOutgoingAudio, bool muteIncomingVideo, bool muteOutgoingVideo) => 0;
        public int setChannelOutputVolumeScaling(long sessionId, int scaling) => 0;
        public int enableRtpCallback(long sessionId, int mediaType, DIRECTION_MODE mode) => 0;
        public int enableAudioStreamCallback(long sessionId, bool enable, DIRECTION_MODE direction) => 0;
        public int enableVideoStreamCallback(long sessionId, DIRECTION_MODE direction) => 0;
        /// <summary>Records the call's audio into the folder's file (name, the time when asked, the format's extension).</summary>
        public int startRecord(long sessionId, string recordFilePath, string recordFileName, bool appendTimeStamp, int audioChannels,
            RECORDING_FILEFORMAT fileFormat, RECORD_MODE audioRecordMode, RECORD_MODE videoRecordMode) =>
            StartRecord(sessionId, recordFilePath, recordFileName + (appendTimeStamp ? DateTime.Now.ToString("yyyyMMddHHmmss") : ""), fileFormat, audioRecordMode);
        public int stopRecord(long sessionId) => StopRecord(sessionId);

        #endregion

        static string Body(byte[] message, int messageLength)
        {
            return message == null ? "" : Encoding.UTF8.GetString(message, 0, Math.Min(messageLength, message.Length));
        }
    }
}
