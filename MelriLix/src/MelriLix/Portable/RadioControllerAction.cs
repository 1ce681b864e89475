/*
 * Keeps one subscriber per EventManager event for radio controllers, using setter-only properties
 * that detach the previously stored handler before attaching the new value. Each property pairs
 * with a backing field that remembers what it attached, so a later assignment can remove exactly
 * that delegate. Assigning null just detaches, which is how a controller unsubscribes. All backing
 * fields except _updateNightMode are static, so every instance and subclass shares one slot per
 * event and the most recent assignment replaces any earlier one, whichever instance made it. The
 * night-mode slot is per instance, so several live controllers can each hold their own handler.
 */
using System;
using System.Collections.Generic;

namespace MelriLix.Portable
{
    public class RadioControllerAction
    {
        /// <summary>
        /// Static, so this slot is shared by every RadioControllerAction and subclass, and a second
        /// controller assigning ConfigChangedAction replaces the first one's handler.
        /// </summary>
        protected static Action<RegisterServerType> _configChangedAction;
        protected static Action<string, string> _eventAlarm;
        protected static Action _updateVisible;
        protected static Action<RegisterServerType> _registerEventAction;
        /// <summary>
        /// Instance field, unlike its neighbours, so detaching through UpdateNightModeAction only
        /// removes the handler this object attached.
        /// </summary>
        protected Action _updateNightMode;
        protected static Action _alarmAlertWindowOpend;
        protected static Action _warningTrbo;
        protected static Action<long, string, int> _inviteFailure;
        protected static Action<long> _onInviteIncomingEvent;
        protected static Action _updateSortedGroup;
        protected static Action _reconnectEvent;
        protected static Action<List<string>> _addGroupActionList;
        protected static Action<List<string>> _addRadioActionList;
        protected static Action<List<string>> _addDispatcherActionList;
        protected static Action<long> _onInviteClosedEvent;
        protected static Action _openPttWindowEvent;

        /// <summary>
        /// Setter only: callers can replace or clear the handler but cannot read it back, and every
        /// property below follows the same remove, add, store sequence.
        /// </summary>
        protected static Action<RegisterServerType> ConfigChangedAction
        {
            set
            {
                // Removing the stored delegate first keeps repeated assignments from stacking, so
                // EventManager.ConfigChanged invokes this slot's handler once per raise, not once
                // per assignment.
                if (_configChangedAction != null)
                {
                    EventManager.ConfigChanged -= _configChangedAction;
                }

                // A null value skips the add, so assigning null leaves this slot unsubscribed.
                if (value != null)
                {
                    EventManager.ConfigChanged += value;
                }

                // Stored last so the next assignment knows which delegate to detach; storing null
                // records that nothing is attached.
                _configChangedAction = value;
            }
        }

        protected static Action<string, string> EventAlarmAction
        {
            set
            {
                if (_eventAlarm != null)
                {
                    EventManager.EventAlarm -= _eventAlarm;
                }

                if (value != null)
                {
                    EventManager.EventAlarm += value;
                }

                _eventAlarm = value;
            }
        }

        /// <summary>
        /// Backed by _updateVisible, which is the field the next assignment detaches from
        /// EventManager.UpdateTable.
        /// </summary>
        protected static Action UpdateTableAction
        {
            set
            {
                if (_updateVisible != null)
                {
                    EventManager.UpdateTable -= _updateVisible;
                }

                if (value != null)
                {
                    EventManager.UpdateTable += value;
                }

                _updateVisible = value;
            }
        }

        protected static Action<RegisterServerType> RegisterEventAction
        {
            set
            {
                if (_registerEventAction != null)
                {
                    EventManager.RegisterEvent -= _registerEventAction;
                }

                if (value != null)
                {
                    EventManager.RegisterEvent += value;
                }

                _registerEventAction = value;
            }
        }

        /// <summary>
        /// Not static, so each instance manages its own subscription; setting it on one instance
        /// never detaches another instance's night-mode handler.
        /// </summary>
        protected Action UpdateNightModeAction
        {
            set
            {
                if (_updateNightMode != null)
                {
                    EventManager.UpdateNightMode -= _updateNightMode;
                }

                if (value != null)
                {
                    EventManager.UpdateNightMode += value;
                }

                _updateNightMode = value;
            }
        }

        /// <summary>
        /// Wraps EventManager.AlarmAlertWindowOpend with the same replace-on-assign rule; the
        /// spelling matches the event and field names.
        /// </summary>
        protected static Action AlarmAlertWindowOpend
        {
            set
            {
                if (_alarmAlertWindowOpend != null)
                {
                    EventManager.AlarmAlertWindowOpend -= _alarmAlertWindowOpend;
                }

                if (value != null)
                {
                    EventManager.AlarmAlertWindowOpend += value;
                }

                _alarmAlertWindowOpend = value;
            }
        }

        protected static Action WarningTrboAction
        {
            set
            {
                if (_warningTrbo != null)
                {
                    EventManager.WarningTrbo -= _warningTrbo;
                }

                if (value != null)
                {
                    EventManager.WarningTrbo += value;
                }

                _warningTrbo = value;
            }
        }

        /// <summary>
        /// The handler receives the long, string and int arguments exactly as
        /// EventManager.InviteFailure raises them.
        /// </summary>
        protected static Action<long, string, int> InviteFailureAction
        {
            set
            {
                if (_inviteFailure != null)
                {
                    EventManager.InviteFailure -= _inviteFailure;
                }

                if (value != null)
                {
                    EventManager.InviteFailure += value;
                }

                _inviteFailure = value;
            }
        }

        /// <summary>
        /// Incoming and closed invite notifications use separate static slots, so replacing one
        /// never affects the other.
        /// </summary>
        protected static Action<long> OnInviteIncomingEvent
        {
            set
            {
                if (_onInviteIncomingEvent != null)
                {
                    EventManager.OnInviteIncomingEvent -= _onInviteIncomingEvent;
                }

                if (value != null)
                {
                    EventManager.OnInviteIncomingEvent += value;
                }

                _onInviteIncomingEvent = value;
            }
        }

        protected static Action UpdateSortedGroupAction
        {
            set
            {
                if (_updateSortedGroup != null)
                {
                    EventManager.UpdateSortedGroup -= _updateSortedGroup;
                }

                if (value != null)
                {
                    EventManager.UpdateSortedGroup += value;
                }

                _updateSortedGroup = value;
            }
        }

        protected static Action ReconnectEvent
        {
            set
            {
                if (_reconnectEvent != null)
                {
                    EventManager.ReconnectEvent -= _reconnectEvent;
                }

                if (value != null)
                {
                    EventManager.ReconnectEvent += value;
                }

                _reconnectEvent = value;
            }
        }

        /// <summary>
        /// The group, radio and dispatcher list handlers each have their own backing field, so
        /// clearing one leaves the other two attached.
        /// </summary>
        protected static Action<List<string>> AddGroupActionList
        {
            set
            {
                if (_addGroupActionList != null)
                {
                    EventManager.AddGroupActionList -= _addGroupActionList;
                }

                if (value != null)
                {
                    EventManager.AddGroupActionList += value;
                }

                _addGroupActionList = value;
            }
        }

        protected static Action<List<string>> AddRadioActionList
        {
            set
            {
                if (_addRadioActionList != null)
                {
                    EventManager.AddRadioActionList -= _addRadioActionList;
                }

                if (value != null)
                {
                    EventManager.AddRadioActionList += value;
                }

                _addRadioActionList = value;
            }
        }

        protected static Action<List<string>> AddDispatcherActionList
        {
            set
            {
                if (_addDispatcherActionList != null)
                {
                    EventManager.AddDispatcherActionList -= _addDispatcherActionList;
                }

                if (value != null)
                {
                    EventManager.AddDispatcherActionList += value;
                }

                _addDispatcherActionList = value;
            }
        }

        protected static Action<long> OnInviteClosedAction
        {
            set
            {
                if (_onInviteClosedEvent != null)
                {
                    EventManager.OnInviteClosedEvent -= _onInviteClosedEvent;
                }

                if (value != null)
                {
                    EventManager.OnInviteClosedEvent += value;
                }

                _onInviteClosedEvent = value;
            }
        }

        /// <summary>
        /// This static slot belongs to RadioControllerAction only; TaskControllerBase keeps a
        /// separate static field for the same EventManager event, so the two classes never replace
        /// each other's handler.
        /// </summary>
        protected static Action OpenPttWindowEvent
        {
            set
            {
                if (_openPttWindowEvent != null)
                {
                    EventManager.OpenPttWindowEvent -= _openPttWindowEvent;
                }

                if (value != null)
                {
                    EventManager.OpenPttWindowEvent += value;
                }

                // After this line a null value means the next assignment performs no removal.
                _openPttWindowEvent = value;
            }
        }
    }
}
