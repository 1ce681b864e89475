/*
 * Reacts to network reachability changes by comparing freshly fetched IP info with the stored
 * AppData.IpInfo. Depending on the result, it marks the connection lost, refreshes SIP
 * registration, or asks for a reconnect. Two one-shot timers schedule later server checks: a
 * session timer that fires after 170000 ms and a state timer that fires after 5000 ms. Most
 * behavior comes from virtual hooks that do nothing here, such as main-thread dispatch, logging,
 * reconnect and the connectivity test, so subclasses must supply them.
 */
using System;
using System.Threading;

public class ReconnectionControllerBase
    {
        /// <summary>
        /// One-shot timer created by CheckState; it is set back to null when stopped so that
        /// CheckState can create a new one.
        /// </summary>
        protected Timer _timeCheckState;
        /// <summary>
        /// One-shot timer created by RefreshRegister.
        /// </summary>
        protected Timer _timeSession;

        public void ReachabilityChanged()
        {
            try
            {
                var ipinfo = GetMyIp();

                var ip = "";
                // A null result means no IP info was found, and the check below treats it as an
                // unavailable connection.
                if(ipinfo == null)
                {
                    ip = "My ip:unavailable";
                }
                else
                {
                    ip = "My ip:" + ipinfo.MyIp + " type:" + ipinfo.MyIpType.ToString();
                }
                AddLog(ip, LogsState.Diagnostic);

                //Connection unavailable
                if (!AvailableConnection() || ipinfo == null)
                {

                    String msg = "Connection unavailable";
                    AddLog(msg, LogsState.Diagnostic);
                    AppData.InternetConnection = false;
                    InternetProblemShow();
                }
                else
                {
                    //If changed state connection
                    if (ipinfo.MyIpType != AppData.IpInfo.MyIpType || !AppData.IpInfo.MyIp.Equals(ipinfo.MyIp))
                    {
                        // The flag is cleared whenever the address or type differs from the stored
                        // info. The stored info is replaced before reconnecting or refreshing, so
                        // the next call compares against the new values.
                        AppData.InternetConnection = false;
                        //Change from on ip type
                        if (ipinfo.MyIpType != AppData.IpInfo.MyIpType)
                        {
                            String msg = "IP type changed";
                            AddLog(msg, LogsState.Diagnostic);
                            AppData.IpInfo = ipinfo;
                            // Only a change of IP type asks for a full reconnect (true).
                            Reconnect(true, 3000);
                        }
                        else
                        {
                            String msg = "Connection changed";
                            AddLog(msg, LogsState.Diagnostic);
                            AppData.IpInfo = ipinfo;
                            if (AppData.SIPRegistered)
                            {
                                InternetProblemShow();
                                AddLog(msg, LogsState.Diagnostic);
                                RefreshRegisterServer();
                            }
                            else
                            {
                                Reconnect(false, 3000);
                            }
                        }
                    }
                    else
                    {
                        // The IP is unchanged, so refresh if already registered, or reconnect if
                        // SIP is initialized and no login is active; otherwise do nothing.
                        if (AppData.SIPRegistered)
                            RefreshRegisterServer();
                        else if (AppData.SIPInitialized && !AppData.LoginActive)
                            Reconnect(false, 3000);
                    }
                }
            }
            catch
            {
                // Any exception in the steps above is handled like a registration failure.
                OnRegisterFailureUpdate();
            }
        }

        public void OnRegisterFailureUpdate()
        {
            AppData.InternetConnection = false;
            InternetProblemShow();
            Reconnect(false, 3000);
        }

        public void StopTimers()
        {
            StopTimerCheck();
            StopTimerSession();
        }
        public virtual void CheckServerTimerStart()
        {
        }
        public void RefreshRegister()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                // StopTimerSession sets the field to null, so the check below always passes and
                // each call starts a fresh 170000 ms timer. A period of -1 disables repeating.
                StopTimerSession();

                if (_timeSession == null)
                    _timeSession = new Timer((obj) =>
                    {
                        OnMainThread(() =>
                        {
                            CheckServer();
                            CheckServerTimerStart();
                        });
                    }, null, 170000, -1);

                // Also schedules the 5000 ms state check, unless one is already pending.
                CheckState();
            });
        }
        public virtual void OnMainThread(Action action)
        {
        }
        public virtual void CheckServer()
        {

        }
        protected void StopTimerCheck()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                _timeCheckState?.Change(-1, -1);
                _timeCheckState?.Dispose();
            });

            // Set to null outside the try, so the field is cleared even if Change or Dispose
            // throws.
            _timeCheckState = null;
        }
        protected void StopTimerSession()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                _timeSession?.Change(-1, -1);
                _timeSession?.Dispose();
            });

            _timeSession = null;
        }
        public void CheckState()
        {

            TryCatchMethod.ActionTryCatch(() =>
            {
                // While a check is pending, calling again does nothing, so repeated calls do not
                // reset the delay.
                if (_timeCheckState == null)
                    _timeCheckState = new Timer((obj) =>
                    {
                        // The timer stops and clears itself before checking, which lets a later
                        // CheckState schedule a new one.
                        StopTimerCheck();
                        OnMainThread(() => TryCatchMethod.ActionTryCatch(CheckServer));
                    }, null, 5000, -1);
            });
        }

        public virtual void OnRegisterSuccessUpdate()
        {
        }

        public virtual void WaiteConnect()
        {
        }

        public virtual void Reconnect(bool full = false, int time = 3000)
        {
        }
        protected virtual void AddLog(String message, LogsState state)
        {
        }
        protected virtual bool AvailableConnection()
        {
            // The base class reports no connection, so ReachabilityChanged takes its unavailable
            // branch unless a subclass overrides this.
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
        protected virtual IpConnectionType GetMyIp()
        {
            // The base class returns a new, non-null object.
            return new IpConnectionType();
        }
    }
