/*
 * Supplies the app-specific side of the reconnection logic in ReconnectionControllerBase by
 * forwarding each override to app singletons such as MainController, IpController,
 * NotificationController and EventManager. The void overrides run their call inside
 * TryCatchMethod.ActionTryCatch. The two value-returning checks catch exceptions themselves, so
 * they can log the stack trace as Fatal and return a fallback value.
 */
using System;
using AndroidBase;
using MelriLix;

namespace GartaRo
{
    public class ReconnectionController : ReconnectionControllerBase
    {
        public override void OnMainThread(Action action)
        {
            // The given action is wrapped in a new lambda and handed to MainThread.Work, so a null
            // action would only fail when that lambda runs.
            MainThread.Work(() => {
                action();
            });
        }

        public override void CheckServer()
        {
            TryCatchMethod.ActionTryCatch(() => {
                MainController.Instance.CheckServer();
            });
        }

        public override void CheckServerTimerStart()
        {
            TryCatchMethod.ActionTryCatch(() => {
                MainController.Instance.CheckServerTimerStart();
            });
        }

        public override void Reconnect(bool full = false, int time = 3000)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                // Logs at Error level before starting, so each reconnect attempt leaves a trace;
                // full and time pass unchanged to MainController.StartReconnect.
                EventManager.AddLog?.Invoke("Connect to server", LogsState.Error);
                MainController.Instance.StartReconnect(full, time);
            });
        }

        protected override void AddLog(string message, LogsState state)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                EventManager.AddLog?.Invoke(message, state);
            });
        }

        protected override void RefreshRegisterServer()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                MainController.Instance.StartRefreshRegister();
            });
        }

        protected override IpConnectionType GetMyIp()
        {
            try
            {
                // The context is read from NavigationUi at call time, not stored.
                return IpController.Instance.GetMyIp(NavigationUi.Instance.CurrentContext);
            }
            catch (Exception ex)
            {
                EventManager.AddLog?.Invoke(ex.StackTrace, LogsState.Fatal);
                // Fallback describing no connection (unknown interface, empty address,
                // NotConnected type), so callers get the same result shape instead of an
                // exception.
                return new IpConnectionType()
                {
                    CurrentInterface = ConnectionInterface.Unknown,
                    MyIp = "",
                    MyIpType = IpType.NotConnected
                };
            }
        }

        protected override bool AvailableConnection()
        {
            try
            {
                return IpController.Instance.AvailableConnection(NavigationUi.Instance.CurrentContext);
            }
            catch (Exception ex)
            {
                EventManager.AddLog?.Invoke(ex.StackTrace, LogsState.Fatal);
                // Any failure during the check is reported as no available connection.
                return false;
            }
        }

        protected override void InternetProblemHide()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                NotificationController.Instance.InternetProblemHide(false);
            });
        }

        public override void WaiteConnect()
        {
            TryCatchMethod.ActionTryCatch(() => {
                // Logged at Error level, like the reconnect message.
                EventManager.AddLog?.Invoke("Waite Connect", LogsState.Error);
                MainController.Instance.WaiteConnect();
            });
        }

        protected override void InternetProblemShow()
        {
            TryCatchMethod.ActionTryCatch(() => {
                NotificationController.Instance.InternetProblemShow(false);
            });
        }
    }
}
