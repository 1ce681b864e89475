/*
 * Queues send operations that report success as a bool and retries them until they succeed.
 * AddToWait stores each operation under a key derived from its SendingType and arms a one-shot
 * 10-second timer. When the timer fires, it is dropped and DoWork is passed to OnMainThread, whose
 * base version does nothing. DoWork runs the queue only while SIP is registered, initialized and
 * has register data and AvailableConnection holds; it re-queues failures and re-arms the timer
 * while work remains. After Init, the connection-restored and internet-problem-hidden events
 * trigger DoWork at once.
 */
using System;
using System.Collections.Generic;
using System.Threading;

public class WaiterType
{
    public Func<bool> ActionFunc;
    public DateTime date;
}

public class WaitSenderBase
{
    /// <summary>
    /// The handler is kept in a static field, so assigning a new one unsubscribes whichever handler
    /// was set before, from any instance; assigning null only unsubscribes.
    /// </summary>
    public static Action ConnectionRestoredAction
    {
        set
        {
            if (_connectionRestoredAction != null)
                EventManager.ConnectionRestored -= _connectionRestoredAction;
            if (value != null)
                EventManager.ConnectionRestored += value;
            _connectionRestoredAction = value;
        }
    }
    public static Action InternetProblemHideAction
    {
        set
        {
            if (_internetProblemHideAction != null)
                EventManager.InternetProblemHide -= _internetProblemHideAction;
            if (value != null)
                EventManager.InternetProblemHide += value;
            _internetProblemHideAction = value;
        }
    }

    /// <summary>
    /// Keyed by operation with one entry per key, so a newer entry of the same kind replaces an
    /// older one.
    /// </summary>
    protected Dictionary<string, WaiterType> _waitList = new Dictionary<string, WaiterType>();
    protected Timer _timer;

    protected static Action _connectionRestoredAction, _internetProblemHideAction;

    public void Init()
    {
        ConnectionRestoredAction = ConnectionRestored;
        // Both events route to the same method, and a later Init on another instance takes over
        // both subscriptions.
        InternetProblemHideAction = ConnectionRestored;
    }
    public void ConnectionRestored()
    {
        StopTimer();
        DoWork();
    }

    public void AddToWait(Func<bool> func, SendingType sendingType)
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            var date = System.DateTime.Now;

            var ss_0 = SendingType.ChekInTimerStart.ToString();
            var ss_1 = SendingType.ChekInTimerReset.ToString();
            var ss_2 = SendingType.ChekInTimerStop.ToString();
            var ss_3 = SendingType.ChekInTimerAlarm.ToString();

            var key = string.Empty;
            switch (sendingType)
            {
                case SendingType.Message:
                    // Message and NFC keys add the time and a GUID, so every such send gets its
                    // own entry.
                    key = sendingType.ToString() + date.ToString("o") + Guid.NewGuid().ToString("N");
                    break;
                // Check-in timer entries override one another: Stop drops pending Start, Reset and
                // Alarm entries, Start drops Stop and Reset, and Alarm drops the other three.
                case SendingType.ChekInTimerStop:
                    if (_waitList.ContainsKey(ss_0))
                        _waitList.Remove(ss_0);
                    if (_waitList.ContainsKey(ss_1))
                        _waitList.Remove(ss_1);
                    if (_waitList.ContainsKey(ss_3))
                        _waitList.Remove(ss_3);
                    key = ss_2;
                    break;
                case SendingType.ChekInTimerStart:
                    if (_waitList.ContainsKey(ss_2))
                        _waitList.Remove(ss_2);
                    if (_waitList.ContainsKey(ss_1))
                        _waitList.Remove(ss_1);
                    key = ss_0;
                    break;
                case SendingType.ChekInTimerReset:
                    if (_waitList.ContainsKey(ss_2))
                        _waitList.Remove(ss_2);
                    // After any pending Stop is dropped, a Reset is not queued while a Start or
                    // Alarm is pending.
                    if (_waitList.ContainsKey(ss_3) || _waitList.ContainsKey(ss_0))
                        return;
                    key = ss_1;
                    break;
                case SendingType.ChekInTimerAlarm:
                    if (_waitList.ContainsKey(ss_0))
                        _waitList.Remove(ss_0);
                    if (_waitList.ContainsKey(ss_1))
                        _waitList.Remove(ss_1);
                    if (_waitList.ContainsKey(ss_2))
                        _waitList.Remove(ss_2);
                    key = ss_3;
                    break;
                default:
                    if (sendingType == SendingType.NFC)
                        key = sendingType.ToString() + date.ToString("o") + Guid.NewGuid().ToString("N");
                    else
                        key = sendingType.ToString();
                    break;
            }

            if (_waitList.ContainsKey(key))
                _waitList.Remove(key);
            _waitList.Add(key, new WaiterType { ActionFunc = func, date = date });
            StartTimer();
        });
    }

    virtual public bool AvailableConnection => true;

    protected void DoWork()
    {
        if (_waitList.Count == 0)
            return;

        if (AppData.SIPRegistered && AppData.SIPInitialized && AppData.SIPRegisterData && AvailableConnection)
        {
            // Works on a copy and empties the queue, so entries added while the actions run stay
            // separate from the ones being run.
            var doWokList = new Dictionary<string, WaiterType>();
            foreach (var work in _waitList)
            {
                TryCatchMethod.ActionTryCatch(() =>
                {
                    doWokList.Add(work.Key, work.Value);
                });
            }
            _waitList.Clear();
            foreach (var work in doWokList)
            {
                TryCatchMethod.ActionTryCatch(() =>
                {
                    // True, or an exception that gets logged, removes the entry; false puts it
                    // back.
                    if (!work.Value.ActionFunc.Invoke())
                    {
                        // If an entry with the same key that is not older was queued in the
                        // meantime, the Add below throws, the exception is logged and that entry
                        // stays.
                        if (_waitList.ContainsKey(work.Key) && _waitList[work.Key].date < work.Value.date)
                        {
                            TryCatchMethod.ActionTryCatch(() =>
                            {
                                _waitList.Remove(work.Key);
                            });
                        }

                        _waitList.Add(work.Key, work.Value);
                    }
                });
            }
        }

        // Also reached when the connection checks fail, so pending work is retried on the next
        // timer run.
        Verify();
    }

    protected void Verify()
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            if (_waitList.Count == 0)
            {
                StopTimer();
                return;
            }

            StartTimer();
        });
    }

    virtual protected void OnMainThread(Action method)
    {

    }

    protected void StartTimer()
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            if (_timer == null)
            {
                // One-shot timer, due after 10000 ms with no period. An existing timer is kept, so
                // further adds do not push the time back.
                _timer = new Timer(obj =>
                {
                    // Dropping the timer first lets Verify, inside DoWork, create a new one.
                    StopTimer();

                    OnMainThread(DoWork);

                }, null, 10000, Timeout.Infinite);
            }
        });
    }

    public void Close()
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            StopTimer();
            _waitList.Clear();
            // Unsubscribes the shared handlers, whichever instance set them.
            ConnectionRestoredAction = null;
            InternetProblemHideAction = null;
        });
    }

    protected void StopTimer()
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            _timer?.Change(Timeout.Infinite, Timeout.Infinite);
            _timer?.Dispose();
        });
        // Cleared outside the try, so the reference is dropped even if Change or Dispose throws.
        _timer = null;
    }
}
