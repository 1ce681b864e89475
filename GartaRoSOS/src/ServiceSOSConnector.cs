/*
 * Manages TRBOSOSService for the UI: it starts or binds it, receives the binding callbacks, stops
 * it and can kill matching processes. ServiceState records progress and ServiceConnected and
 * ServiceDisconnected notify listeners. RegisterService starts the service only when
 * TRBOSOSService.ServiceRunning is false, otherwise it just binds. The binding callbacks then
 * raise the events. A lost connection unregisters SIP on the live Instance and calls
 * StopServiceTRBO, which unbinds and stops the service. StartServiceParam sends integer commands
 * only while not Disconnect. Errors are logged through EventManager.AddLog or swallowed.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using Android.App;
using Android.Content;
using Android.OS;

using AndroidX.Fragment.App;

namespace GartaRo
{
    public class ServiceSOSConnector : FragmentActivity, IServiceConnection
    {
        private const string TRBOnetAccessibilityServiceReceiver = "AccessibilityServiceReceiver";
        public static string TRBOSOSServiceString => typeof(TRBOSOSService).Name;
        /// <summary>
        /// The package name is used as a substring to match both service class names and process
        /// names in the kill methods.
        /// </summary>
        public static string TRBOnetMobileProcessString => Application.Context.PackageName;

        public Action ServiceConnected;
        public Action ServiceDisconnected;

        /// <summary>
        /// Starts as Disconnect; Connection blocks repeat RegisterService calls and is the only
        /// state in which StartServiceParam sends commands.
        /// </summary>
        public ServiceStateType ServiceState = ServiceStateType.Disconnect;

        private Context _context;

        public void RegisterService(Context context)
        {
            try
            {
                // A second call while a connection is in progress or established returns without
                // starting or binding again.
                if (ServiceState == ServiceStateType.Connection) return;

                ContextApp = context;

                // Only starts and binds when the service reports it is not running; if it already
                // runs, it is only bound so ServiceConnected is still raised.
                if (IsServiceRunning(ContextApp) == false)
                {
                    ServiceState = ServiceStateType.Connection;
                    // Set only on the path that starts a new service, not when binding to one
                    // already running.
                    AppData.CreateService = true;

                    var startIntent = new Intent(ContextApp, typeof(TRBOSOSService));

                    // From API 26 a service started this way must be started as a foreground
                    // service.
                    if ((int)Build.VERSION.SdkInt >= 26)
                        ContextApp.StartForegroundService(startIntent);
                    else
                        ContextApp.StartService(startIntent);

                    EventManager.AddLog?.Invoke("Start Service", LogsState.Login);

                    // AutoCreate makes the binding bring the service up if it is not already
                    // created.
                    ContextApp.BindService(startIntent, this, Bind.AutoCreate);
                }
                else
                {
                    ServiceState = ServiceStateType.Connection;

                    ContextApp.BindService(new Intent(ContextApp, typeof(TRBOSOSService)), this, Bind.AutoCreate);
                }
            }
            catch (Exception ex)
            {
                String error = ex.StackTrace;
                EventManager.AddLog?.Invoke(error, LogsState.Error);
            }
        }

        public void OnServiceConnected(ComponentName name, IBinder service)
        {
            try
            {
                ServiceState = ServiceStateType.Connection;

                // If the binder is of another type the cast throws, the exception is logged and
                // ServiceConnected is not raised.
                TRBOSOSService.MyBinder b = (TRBOSOSService.MyBinder)service;

                ServiceConnected?.Invoke();
            }
            catch (Exception ex)
            {
                String error = ex.StackTrace;
                EventManager.AddLog?.Invoke(error, LogsState.Error);
            }
        }

        public void OnServiceDisconnected(ComponentName name)
        {
            try
            {
                ServiceState = ServiceStateType.Disconnect;

                // Instance can already be null when the service has gone, so SIP is only
                // unregistered on a live instance.
                if (TRBOSOSService.Instance != null)
                    TRBOSOSService.Instance.Sip.UnregisterSIP();

                ServiceDisconnected?.Invoke();

                // After a lost connection the service is unbound and stopped rather than left
                // running unbound.
                StopServiceTRBO();
            }
            catch (Exception ex)
            {
                String error = ex.StackTrace;
                EventManager.AddLog?.Invoke(error, LogsState.Error);
            }
        }

        public bool IsServiceRunning(Context context)
        {
            // The context argument plays no part; the answer is the static ServiceRunning flag.
            return TRBOSOSService.ServiceRunning;
        }


        private Context ContextApp
        {
            get
            {
                // The fallback order is the stored context, then NavigationUi's current context,
                // then this activity's ApplicationContext; the first non-null one is cached.
                if (_context == null)
                    _context = NavigationUi.Instance.CurrentContext;

                if (_context == null)
                    _context = ApplicationContext;

                return _context;
            }
            set
            {
                _context = value;
            }
        }

        public void KillServiceTRBO()
        {
            try
            {
                var manager = (ActivityManager)ContextApp.GetSystemService(ActivityService);

                // At most 1000 entries are returned.
                var listServices = manager.GetRunningServices(1000);

                foreach (var service in listServices)
                {
                    // && binds tighter than ||, so a class name containing the service type name
                    // matches outright. Any other match must contain the package name and contain
                    // neither AccessibilityServiceReceiver nor "Firebase" in any case. Only the
                    // first match is killed.
                    if (service.Service.ClassName.Contains(TRBOSOSServiceString) || service.Service.ClassName.Contains(TRBOnetMobileProcessString) && service.Service.ClassName.Contains(TRBOnetAccessibilityServiceReceiver) == false && service.Service.ClassName.Contains("Firebase", StringComparison.OrdinalIgnoreCase) == false)
                    {
                        Android.OS.Process.KillProcess(service.Pid);
                        break;
                    }
                }
            }
            catch { }

            // The current process is killed whether or not the loop found or killed anything.
            try { Android.OS.Process.KillProcess(Android.OS.Process.MyPid()); }
            catch { }
        }

        public void KillProcessTRBO()
        {
            try
            {
                ActivityManager activityManager = (ActivityManager)ContextApp.GetSystemService(Context.ActivityService);

                IList<ActivityManager.RunningAppProcessInfo> procInfos = activityManager.RunningAppProcesses;

                foreach (var procInfo in procInfos)
                {
                    if (procInfo.ProcessName.Contains(TRBOnetMobileProcessString))
                    {
                        // Only the first process whose name contains the package name is passed to
                        // KillBackgroundProcesses.
                        activityManager.KillBackgroundProcesses(procInfo.ProcessName);
                        break;
                    }
                }
            }
            catch (Exception) { }
        }


        public void StopServiceTRBO(Context context = null)
        {
            // The state is reset first so that StartServiceParam stops sending even if unbinding
            // or stopping then fails.
            ServiceState = ServiceStateType.Disconnect;

            // UnbindService throws when nothing is bound; the catch lets StopService still run.
            try { ContextApp.UnbindService(this); }
            catch { }

            try
            {
                var startIntent = new Intent(ContextApp, typeof(TRBOSOSService));

                ContextApp.StopService(startIntent);
            }
            catch { }
        }

        public void StartServiceParam(ServiceConnectionParamType param)
        {
            try
            {
                // Commands are dropped before RegisterService and after StopServiceTRBO or a lost
                // connection.
                if (ServiceState == ServiceStateType.Disconnect) return;

                var startIntent = new Intent(ContextApp, typeof(TRBOSOSService));
                // The enum is sent as its int value under "ExtraParam", so the receiving side must
                // cast it back.
                startIntent.PutExtra("ExtraParam", (int)param);

                ContextApp.StartService(startIntent);
            }
            catch (Exception ex)
            {
                String error = ex.StackTrace;
                EventManager.AddLog?.Invoke(error, LogsState.Error);
            }
        }
    }
}
