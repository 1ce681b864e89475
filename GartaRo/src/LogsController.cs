/*
 * Drives a log screen's lifecycle. On appear, it subscribes AddItem to EventManager.NewLog, leaves
 * only SendLogs on the first bar icon, and loads AppData.LogsInfo into TableLogs. On disappear, it
 * unsubscribes and clears the LOG rows. Each body runs inside TryCatchMethod.ActionTryCatch.
 */
using AndroidBase;

namespace GartaRo
{
    public class LogsController
    {
        protected static System.Action<LogsType> _newLog;
        protected static System.Action<LogsType> NewLog
        {
            // Detaching the previous handler first keeps repeated ViewWillAppear calls from
            // stacking subscriptions, and assigning null only unsubscribes; the field is static,
            // so all instances share one handler.
            set { if (_newLog != null) EventManager.NewLog -= _newLog; if (value != null) EventManager.NewLog += value; _newLog = value; }
        }

        public void ViewWillAppear()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                NewLog = AddItem;
                
                NavigationUi.Instance.AppActivityMain.BarIco1Click = null;
                NavigationUi.Instance.AppActivityMain.BarIco2Click = null;
                // The null assignment above clears BarIco1Click, so SendLogs becomes its sole
                // handler.
                NavigationUi.Instance.AppActivityMain.BarIco1Click += MainController.Instance.SendLogs;
                NavigationUi.Instance.AppActivityMain.BarIco3Click = null;
                NavigationUi.Instance.AppActivityMain.BarIco4Click = null;
                NavigationUi.Instance.AppActivityMain.BarIco5Click = null;

                PositionToEnd();
                NavigationUi.Instance.GetWritePermission();
            });
        }
        public void StopTimers()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                TableLogs.NewInstance.StopTimerIdle();
                TableLogs.NewInstance.LockAutoScroll = false;
            });
        }
        public void PositionToEnd()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                TableLogs.NewInstance.AddRange(AppData.LogsInfo);
                TableLogs.NewInstance.ResetPosition();
            });
        }
        public void ViewDidDisappear()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                NewLog = null;
                // Clearing LOG rows lets the next PositionToEnd repopulate from AppData.LogsInfo.
                TableLogs.NewInstance.ClearRange(TypeSwich.LOG);
            });
        }
        public void AddItem(LogsType item)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                // The table is updated through MainThread.Work, and the inner catch discards any
                // failure of that update.
                MainThread.Work(() => { try { TableLogs.NewInstance.AddItem(item); } catch { } });
            });
        }
        public void ViewDidLoad()
        {
            Init();
        }
        public void Init()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                LogsActivity.NewInstance().UpdateTitles();
            });
        }
    }
}
