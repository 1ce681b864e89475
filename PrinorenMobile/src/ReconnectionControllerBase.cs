/*
 * Reacts to a reachability change by comparing freshly read IP details with the stored
 * AppData.IpInfo. From that comparison it picks one action: mark the connection lost, run a full
 * reconnect, run a partial reconnect, or refresh the SIP registration. The inputs and actions
 * (GetMyIp, AvailableConnection, Reconnect, RefreshRegisterServer, logging and the problem notice)
 * are virtual hooks with empty or fixed defaults, so a subclass supplies the real behaviour. Any
 * exception thrown during the check ends in OnRegisterFailureUpdate, which clears the connection
 * flag, shows the problem notice and asks for a partial reconnect.
 */
using System;

public class ReconnectionControllerBase
{
    public void ReachabilityChanged()
    {
        try
        {
            var current = GetMyIp();
            string str = "";
            if (current == null)
            {
                str = "My ip:unavailable";
            }
            else
            {
                str = "My ip:" + current.MyIp + " type:" + current.MyIpType.ToString();
            }
            AddLog(str, LogsState.Diagnostic);
            // A null IP result takes the unavailable path even when AvailableConnection reports
            // true; the flag is cleared and no reconnect is attempted from here.
            if (!AvailableConnection() || current == null)
            {
                str = "Connection unavailable";
                AddLog(str, LogsState.Diagnostic);
                AppData.InternetConnection = false;
                InternetProblemShow();
                return;
            }
            else
            {
                // The address or its type has changed since the last stored IpInfo. The connection
                // flag is cleared before either branch runs, and the new details are stored before
                // reconnecting.
                if (current.MyIpType != AppData.IpInfo.MyIpType || !AppData.IpInfo.MyIp.Equals(current.MyIp))
                {
                    AppData.InternetConnection = false;
                    // A change of IP type needs a full reconnect. A change of address with the
                    // same type refreshes the registration when already registered, and otherwise
                    // falls back to a partial reconnect.
                    if (current.MyIpType != AppData.IpInfo.MyIpType)
                    {
                        str = "IP type changed";
                        AddLog(str, LogsState.Diagnostic);
                        AppData.IpInfo = current;
                        Reconnect(true);
                        return;
                    }
                    else
                    {
                        str = "Connection changed";
                        AddLog(str, LogsState.Diagnostic);
                        AppData.IpInfo = current;
                        if (AppData.SIPRegistered)
                        {
                            InternetProblemShow();
                            AddLog(str, LogsState.Diagnostic);
                            RefreshRegisterServer();
                        }
                        else
                        {
                            Reconnect(false);
                        }
                        return;
                    }
                }
                else
                {
                    // Same address and type: a registered client only refreshes. An unregistered
                    // one reconnects only when SIP is initialized and LoginActive is not set, so
                    // nothing starts while a login is running.
                    if (AppData.SIPRegistered)
                    {
                        RefreshRegisterServer();
                    }
                    else
                    {
                        if (AppData.SIPInitialized && !AppData.LoginActive)
                        {
                            Reconnect(false);
                        }
                    }
                }
            }
        }
        catch
        {
            OnRegisterFailureUpdate();
        }
    }

    public void OnRegisterFailureUpdate()
    {
        AppData.InternetConnection = false;
        InternetProblemShow();
        Reconnect(false);
    }

    protected virtual void ActionTryCatch(Action action)
    {
    }

    public virtual void StopTimers()
    {
    }

    public virtual void RefreshRegister()
    {
    }

    public virtual void CheckState()
    {
    }

    public virtual void OnRegisterSuccessUpdate()
    {
    }

    public virtual void Reconnect(bool full = false)
    {
    }

    protected virtual void AddLog(string message, LogsState state)
    {
    }

    /// <summary>
    /// The default reports no connection, so without an override ReachabilityChanged always ends on
    /// the unavailable path.
    /// </summary>
    protected virtual bool AvailableConnection()
    {
        return false;
    }

    protected virtual void RefreshRegisterServer()
    {
    }

    protected virtual void InternetProblemHide()
    {
    }

    protected virtual void InternetProblemShow()
    {
    }

    /// <summary>
    /// The default returns a new non-null object, so the null branch above is reached only through
    /// an override.
    /// </summary>
    protected virtual IpConnectionType GetMyIp()
    {
        return new IpConnectionType();
    }
}
