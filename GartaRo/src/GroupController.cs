using System;
using System.Collections.Generic;
using System.Linq;

namespace GartaRo
{
    /// <summary>
    /// Talk-group connections of the app (MainController.Group): the group logic of
    /// GroupControllerBase joined to the SIP layer, the voice sessions, the recent calls and the
    /// dialogs of this app.
    /// </summary>
    public class GroupController : GroupControllerBase
    {
        private static GroupController _instance;
        /// <summary>
        /// The one group controller, made on first use.
        /// </summary>
        public static GroupController Instance => _instance ?? (_instance = new GroupController());

        private readonly LocalGroup _localGroup;

        public GroupController()
        {
            _localGroup = new LocalGroup(this);
        }

        /// <summary>
        /// Volume of the group heard now; null while no group is active.
        /// </summary>
        public LocalGroup LocalGroupController
        {
            get { return ActiveGroupSessionID != -1 ? _localGroup : null; }
        }

        /// <summary>
        /// Refreshes the group's row in the lists and returns its new update index, or -1 for an
        /// unknown group.
        /// </summary>
        public long GetIndexByGroup(string uniqueKey)
        {
            UpdateGroup(uniqueKey);
            return AppData.GroupList.ContainsKey(uniqueKey) ? AppData.GroupList[uniqueKey].IndexUpdate : -1;
        }

        /// <summary>
        /// The groups the channel keys step through (PttButtonReceiver.Channel counts the same).
        /// </summary>
        static List<KeyValuePair<string, RadioType>> ChannelGroups => AppData.GroupList.Where(a => a.Value.State != RadioState.AreaNoDisplay).ToList();

        /// <summary>
        /// The home group's name and server for the home panel of the small display; the channel
        /// keys step on from it.
        /// </summary>
        public override void HomeNotification(string uniqueKey)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (AppData.GroupList.TryGetValue(uniqueKey, out RadioType group))
                {
                    EventManager.SetHomeGroupChannel?.Invoke(ChannelGroups.FindIndex(a => a.Key == uniqueKey));
                    EventManager.HomeNotificationInfoEvent?.Invoke(group.UserName, HideSystemNames() ? string.Empty : group.ServerName);
                }
            });
        }

        /// <summary>
        /// A channel key chose the channelVal-th group: it becomes the home group, as its home
        /// check box makes it.
        /// </summary>
        protected override void ChannelChanged(int channelVal)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                var group = ChannelGroups.ElementAtOrDefault(channelVal);
                if (group.Value == null || group.Key == AppData.HomeGroup || !AppData.CurrentRegisterService.GroupCalls) return;
                var oldGroup = AppData.HomeGroup;
                AppData.SetHomeGroupState(true, group.Key);
                if (!string.IsNullOrEmpty(oldGroup))
                {
                    RejectGroup(new MessageKeyType() { UniqueKey = oldGroup, TypeUser = TypeSwich.Group, HomeGroup = true }, false);
                }
                ConnectionGroupTimer(new MessageKeyType() { UniqueKey = group.Key, UserName = group.Value.UserName, TypeUser = TypeSwich.Group, HomeGroup = true });
            });
        }

        public override void OnMainThread(Action action)
        {
            MainController.Instance.OnMainThread(action);
        }

        protected override long Call(string callee, bool mute, bool sendSdp, bool videoCall)
        {
            long sessionId = -1;
            TryCatchMethod.ActionTryCatch(() =>
            {
                sessionId = MainController.Instance.Call(callee, mute, sendSdp, videoCall ? CallMode.videoCall : CallMode.ptt);
            });
            return sessionId;
        }

        protected override void HangUpCallBySessionId(long sessionId)
        {
            TryCatchMethod.ActionTryCatch(() => MainController.Instance.HangUpCallBySessionId(sessionId));
        }

        protected override void MuteSessionIn(long session)
        {
            TryCatchMethod.ActionTryCatch(() => MainController.Instance.SessionVoice.MuteDynamicTimer(session, false));
        }

        protected override void MuteSessionOutIn(long session, bool muteIcoming, bool muteOutGoing, int volumeValue)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                TRBOnetMobileService.Instance.Sip.PortSIPSDK.muteSession(session, false, muteOutGoing, false, false);
                if (muteIcoming) MainController.Instance.SessionVoice.MuteDynamicTimer(session, false);
                else MainController.Instance.SessionVoice.DynamicVolume(session, volumeValue);
            });
        }

        protected override void CreateInviteExtension(MessageKeyType userKey)
        {
            TryCatchMethod.ActionTryCatch(() => MainController.Instance.CreateInviteExtension(userKey, "", CallMode.ptt));
        }

        protected override void ResetExtension()
        {
            TryCatchMethod.ActionTryCatch(() => MainController.Instance.ResetExtension());
        }

        protected override void ShowAlert(string text)
        {
            TryCatchMethod.ActionTryCatch(() => MainController.Instance.ShowDialogOk(text));
        }

        protected override void AddRecentCall(MessageKeyType item, CallsEventType callsType, long sessionId)
        {
            TryCatchMethod.ActionTryCatch(() => MainController.Instance.RecentCalls.AddVoice(item, callsType, sessionId));
        }

        /// <summary>
        /// A group's OFF or END ends its heard talker's recording. The OFF that the app's own talk
        /// raises in its PTT session leaves the own recording running: the release ends it
        /// (PTTController.StopRecord).
        /// </summary>
        protected override void StopPTT(MessageKeyType source)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (AppData.TalkState != true || !PTTSource(source))
                {
                    MainController.Instance.RecentCalls.StopPTT(source);
                }
            });
        }

        protected override void AddRecentUser(MessageKeyType source, MessageKeyType speaker)
        {
            TryCatchMethod.ActionTryCatch(() => MainController.Instance.RecentCalls.AddVoiceSpeaker(source, speaker, CallMode.ptt));
        }

        /// <summary>
        /// The active group's volume, changed by the hardware volume keys when the volume applies
        /// to the whole group.
        /// </summary>
        public class LocalGroup
        {
            private readonly GroupController _owner;
            public RadioType _group;

            public LocalGroup(GroupController owner)
            {
                _owner = owner;
            }

            /// <summary>
            /// Takes the group heard now; false when there is none.
            /// </summary>
            public bool prepareVolume()
            {
                _group = null;
                if (AppData.GroupConnections.TryGetValue(ActiveGroupSessionID, out GrouControllerType connection)
                    && AppData.GroupList.ContainsKey(connection.userKey.UniqueKey))
                {
                    _group = AppData.GroupList[connection.userKey.UniqueKey];
                }
                return _group != null;
            }

            /// <summary>
            /// Applies the changed volume to the group's voice session.
            /// </summary>
            public void saveVolume()
            {
                _owner.VolumeCnanged();
            }
        }
    }
}
