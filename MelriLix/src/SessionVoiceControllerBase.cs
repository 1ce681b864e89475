/*
 * Tracks voice sessions by id, with per-session state, hold status and a one-shot mute timer, and
 * works out the effective playback volume for each. StopAll and StartAll hold or unhold sessions
 * through a single static timer whose callback runs via OnMainThread. MuteDynamicTimer and
 * DynamicVolume combine SIP registration, silent mode, ringing invites and the current PTT session
 * to decide when a session is muted. Subclasses provide OnMainThread, IOS and the other virtual
 * hooks.
 */
using System.Net.NetworkInformation;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System;
using System.Threading;

public class SessionVoiceControllerBase
{
    /// <summary>
    /// Static, so all instances share one pending hold/unhold action; starting a new one replaces
    /// the old.
    /// </summary>
    protected static Timer _timer;
    protected ConcurrentDictionary<long, SessionVoiceType> _sessions = new ConcurrentDictionary<long, SessionVoiceType>();

    public Dictionary<long, bool> Mutes = new Dictionary<long, bool>();

    protected Dictionary<long, int> _sessionsVolume = new Dictionary<long, int>();
    protected Dictionary<long, bool> _sessionsMute = new Dictionary<long, bool>();

    /// <summary>
    /// Stops and disposes the session's mute timer and marks the session inactive. A missing
    /// session is ignored.
    /// </summary>
    protected void StopTimer(long session)
    {
        if (_sessions == null)
        {
            return;
        }
        TryCatchMethod.ActionTryCatch(() =>
        {
            if (_sessions.TryGetValue(session, out SessionVoiceType value))
            {
                TryCatchMethod.ActionTryCatch(() =>
                {
                    value.TimerSession?.Change(Timeout.Infinite, Timeout.Infinite);
                    value.TimerSession?.Dispose();
                });
                value.TimerSession = null;
                value.State = false;
            }
        });
    }

    public virtual void InitFirst()
    {
    }

    public virtual int MuteOutgoingSession(long sessionId)
    {

        return -1;
    }

    /// <summary>
    /// Cancels the pending hold/unhold first so that it cannot fire after the sessions are gone.
    /// </summary>
    public virtual void ClearAll()
    {
        TryCatchMethod.ActionTryCatch(() => {
            StopTimerHoldUnhold();
            foreach (var session in _sessions.Keys)
            {
                TryCatchMethod.ActionTryCatch(() =>
                {
                    if (_sessions.TryGetValue(session, out SessionVoiceType value))
                    {
                        StopTimer(session);
                    }
                });
            }
            _sessions.Clear();
        });
    }

    public void StopAll()
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            // Only a Hold value of false counts as active; a session whose Hold is null does not.
            bool wasActive = false;
            foreach (var ses in _sessions)
            {
                if (ses.Value.Hold == false)
                {
                    wasActive = true;
                }
            }

            Action stop = () =>
            {
                foreach (var ses in _sessions)
                {
                    TryCatchMethod.ActionTryCatch(() =>
                    {
                        Hold(ses.Key);
                    });
                }
            };

            // When audio is active on non-iOS, holding waits 8000 ms; otherwise every session is
            // held at once. Hold skips the PTT session.
            if (wasActive && !IOS)
            {
                StartTimerHoldUnhold(stop, 8000);
            }
            else
            {
                stop?.Invoke();
            }
        });
    }

    public void StartAll()
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            // Unholds the monitor session, then either the PTT session or, when there is none, the
            // active group session. A value of -1 means none.
            Action start = () =>
            {
                if (AppData.MonitorSessionId != -1)
                {
                    Unhold(AppData.MonitorSessionId);
                }

                if (AppData.PTTData.PTTSessionId != -1)
                {
                    Unhold(AppData.PTTData.PTTSessionId);
                }
                else
                {
                    if (GroupControllerBase.ActiveGroupSessionID != -1)
                    {
                        Unhold(GroupControllerBase.ActiveGroupSessionID);
                    }
                }
            };

            if (IOS)
            {
                start();
            }
            else
            {
                // On non-iOS the unhold runs after 50 ms, and it replaces any pending StopAll
                // action.
                StartTimerHoldUnhold(start, 50);
            }
        });
    }

    protected virtual bool IOS => false;

    protected void StartTimerHoldUnhold(Action action, int duration)
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            StopTimerHoldUnhold();

            // The period -1 makes the timer fire once after duration milliseconds. The base
            // OnMainThread does nothing, so the action runs only if a subclass overrides it.
            _timer = new Timer((obj) =>
            {
                OnMainThread(action);
            },
                            null, duration, -1);
        });
    }

    public void StopTimerHoldUnhold()
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            _timer?.Change(Timeout.Infinite, Timeout.Infinite);
        });
        TryCatchMethod.ActionTryCatch(() =>
        {
            _timer?.Dispose();
        });
        _timer = null;
    }

    public virtual void HangUp(long session)
    {
    }

    /// <summary>
    /// Receives the timer callbacks from StartTimerHoldUnhold; the base version ignores the action.
    /// </summary>
    protected virtual void OnMainThread(Action action)
    {
    }

    /// <summary>
    /// Returns false when SIP is not registered or the session is already unheld (Hold == false).
    /// It returns true otherwise, even for an unknown session.
    /// </summary>
    protected virtual bool Unhold(long session)
    {
        bool res = true;
        if (!AppData.SIPRegistered)
        {
            return false;
        }

        TryCatchMethod.ActionTryCatch(() =>
        {
            if (_sessions.ContainsKey(session))
            {
                if (_sessions[session].Hold.HasValue && !_sessions[session].Hold.Value)
                {
                    res = false;
                }
                _sessions[session].Hold = false;
            }
        });
        return res;
    }

    protected virtual bool Hold(long session)
    {
        bool res = true;
        if (!AppData.SIPRegistered)
        {
            return false;
        }

        // The active PTT session is never put on hold, and it returns false.
        if (AppData.PTTData.PTTSessionId == session)
        {
            return false;
        }

        TryCatchMethod.ActionTryCatch(() =>
        {
            if (_sessions.ContainsKey(session))
            {
                _sessions[session].Hold = true;
            }
        });
        return res;
    }

    /// <summary>
    /// Drops the session's mute flag and its session entry.
    /// </summary>
    public virtual void RemoveSession(long session)
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            if (Mutes.ContainsKey(session))
            {
                Mutes.Remove(session);
            }
            if (_sessions.TryRemove(session, out SessionVoiceType value))
            {
                StopTimer(session);
            }
        });
    }

    protected void MuteSessionEvent(long sessionId)
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            if (!AppData.SIPRegistered)
            {
                return;
            }
            DynamicVolume(sessionId, 0);
        });
    }

    public void AddSession(long session)
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            // A new id gets a default SessionVoiceType. An existing one keeps its data and is
            // marked active again.
            _sessions.AddOrUpdate(session, new SessionVoiceType(), (exKey, exVal) =>
            {
                exVal.State = true;
                return exVal;
            });
        });
    }

    /// <summary>
    /// Ignored when SIP is unregistered or the id is -1. Calls for the same session restart its
    /// countdown, because any earlier timer is stopped first.
    /// </summary>
    public void MuteDynamicTimer(long session, bool useTimer)
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            if (!AppData.SIPRegistered)
            {
                return;
            }
            if (session == -1)
            {
                return;
            }
            var ses = session;

            AddSession(session);
            StopTimer(session);

            // In silent mode the mute happens at once, even when useTimer is set. Otherwise the
            // mute fires once after 3000 ms.
            if (useTimer && !AppData.SilentMode)
            {
                if (_sessions.TryGetValue(session, out SessionVoiceType value))
                {
                    value.TimerSession = new Timer((obj) =>
                    {
                        MuteSessionEvent(ses);
                    },
                        null, 3000, -1);
                }
            }
            else
            {
                MuteSessionEvent(ses);
            }
        });
    }

    /// <summary>
    /// Stores the requested volume and cancels any pending mute. It then returns the volume to
    /// apply, which is 0 whenever playback should stay silent.
    /// </summary>
    public virtual int DynamicVolume(long session, int volume)
    {
        int volumeVal = 0;
        TryCatchMethod.ActionTryCatch(() =>
        {
            if (_sessions.ContainsKey(session))
            {
                _sessions[session].Volume = volume;
            }

            StopTimer(session);

            // While a non-video, non-duplex invite is still ringing, the session stays at 0.
            if (ParseInfo.ListInviteInfo.ContainsKey(session) &&
                ParseInfo.ListInviteInfo[session].Ringing &&
                ParseInfo.ListInviteInfo[session].CurrentMode != CallMode.videoCall && 
                ParseInfo.ListInviteInfo[session].CurrentMode != CallMode.duplex)
            {
                //wait before call session
                volumeVal = 0;
                return;
            }

            if (!AppData.SilentMode && volume > 0)
            {
                // Another session holding PTT silences this one. For example, with PTT on session
                // 5, session 7 at volume 80 gets 0, while session 5 gets 80.
                if (AppData.PTTData.PTTSessionId != -1 &&
                    AppData.PTTData.PTTSessionId != session)
                {
                    volumeVal = 0;
                    return;
                }
                volumeVal = volume;
            }
            else
            {
                volumeVal = 0;
                return;
            }
        });
        return volumeVal;
    }
}
