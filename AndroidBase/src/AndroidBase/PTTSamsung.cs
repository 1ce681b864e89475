/*
 * Maps hardware button broadcasts onto push-to-talk and SOS calls, including a generic key report
 * that carries a key code and press type in extras. It overrides GetPermissions to return one
 * permission string. GetFilters builds the base filter first, then adds its own actions and
 * returns GetIntentFilter. OnReceive lets the base class try first, then handles the simple
 * actions directly and decodes the key-report extras for the rest. Errors are logged with their
 * stack trace.
 */
using System;
using Android.Content;

namespace AndroidBase
{
    public class PTTSamsung : PTTBase
    {
        public PTTSamsung(PttButtonReceiver receiver)
            : base(receiver)
        { }

        public override string GetPermissions
        {
            get
            {
                return "com.samsung.android.knox.permission.KNOX_CUSTOM_SETTING";
            }
        }

        public override IntentFilter GetFilters()
        {

            // The base filter is built before the actions below are added, and the result is read
            // back through GetIntentFilter instead of from the return value of base.GetFilters.
            base.GetFilters();

            AddAction("com.vendor.intent.action.PTT_PRESS");
            AddAction("com.vendor.intent.action.PTT_RELEASE");
            AddAction("com.samsung.android.knox.intent.action.HARD_KEY_REPORT");
            AddAction("com.samsung.android.knox.intent.action.SIDE_PRESS");
            AddAction("com.samsung.android.knox.intent.action.SIDE_RELEASE");

            return GetIntentFilter;
        }
        public override bool OnReceive(Context context, string action, Intent intent)
        {
            if (base.OnReceive(context, action, intent)) return true;
            try
            {
                switch (action)
                {
                    case "com.vendor.intent.action.PTT_PRESS":
                        _receiver.PttDown();
                        return true;
                    case "com.vendor.intent.action.PTT_RELEASE":
                        _receiver.PttUp();
                        return true;
                    // The side-key press and release actions drive PTT the same way as the vendor
                    // PTT actions above.
                    case "com.samsung.android.knox.intent.action.SIDE_PRESS":
                        _receiver.PttDown();
                        return true;
                    case "com.samsung.android.knox.intent.action.SIDE_RELEASE":
                        _receiver.PttUp();
                        return true;
                    case "com.samsung.android.knox.intent.action.HARD_KEY_REPORT":
                        // Every extra defaults to -1 when absent, which matches no key code case
                        // and no report type, so a missing extra leads to no receiver call.
                        int keyCode = intent.GetIntExtra("com.samsung.android.knox.intent.extra.KEY_CODE", -1);
                        int keyReportType = intent.GetIntExtra("com.samsung.android.knox.intent.extra.KEY_REPORT_TYPE", -1);
                        int keyReportTypeNew = intent.GetIntExtra("com.samsung.android.knox.intent.extra.KEY_REPORT_TYPE_NEW", -1);
                        // Within each key code, report type 1 calls the down method and 2 calls
                        // the up method; any other value calls nothing.
                        switch (keyCode)
                        {
                            case 1015:
                                if (keyReportType == 1)
                                {
                                    _receiver.PttDown();
                                }
                                else if (keyReportType == 2)
                                {
                                    _receiver.PttUp();
                                }
                                break;

                            // For key code 26, the newer report-type extra is checked first, and
                            // the older one only when the newer is neither 1 nor 2:
                            // KEY_REPORT_TYPE_NEW of -1 with KEY_REPORT_TYPE of 2 leads to PttUp.
                            case 26:
                                if (keyReportTypeNew == 1)
                                {
                                    _receiver.PttDown();
                                }
                                else if (keyReportTypeNew == 2)
                                {
                                    _receiver.PttUp();
                                }

                                else if (keyReportType == 1)
                                {
                                    _receiver.PttDown();
                                }
                                else if (keyReportType == 2)
                                {
                                    _receiver.PttUp();
                                }
                                break;
                            case 1079:
                                if (keyReportType == 1)
                                {
                                    _receiver.SosDown();
                                }
                                else if (keyReportType == 2)
                                {
                                    _receiver.SosUp();
                                }
                                break;
                        }
                        // The key report is marked handled whatever its key code, even when none
                        // of the three cases matched.
                        return true;

                }
            }
            catch (Exception ex)
            {
                var b = ex.StackTrace;
                EventManager.AddLog?.Invoke(b, LogsState.Error);
            }
            return false;

        }
    }
}
