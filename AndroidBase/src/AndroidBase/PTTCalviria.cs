/*
 * Maps a single vendor key broadcast onto push-to-talk and SOS actions on the shared
 * PttButtonReceiver. GetFilters adds that one action on top of the base filters. OnReceive first
 * lets the base class handle the intent, then reads the key code and key action extras and routes
 * two codes to the SOS or PTT helper, which calls the receiver's down or up method. Exceptions are
 * logged with their stack trace through EventManager.AddLog instead of propagating.
 */
using System;
using Android.App;
using Android.Content;
using Android.Views;
using static Android.Views.InputEvent;

namespace AndroidBase
{
    public class PTTCalviria : PTTBase
    {
        public PTTCalviria(PttButtonReceiver receiver)
            : base(receiver)
        { }

        public override IntentFilter GetFilters()
        {
            AddAction("com.meigsmart.meigkeyaccessibility.onkeyevent");
            return base.GetFilters();
        }
        public override bool OnReceive(Context context, string action, Intent intent)
        {
            if (base.OnReceive(context, action, intent)) return true;
            try
            {
                if (action == "com.meigsmart.meigkeyaccessibility.onkeyevent")
                {
                    // Both extras default to 0 when absent: a missing code matches no case and the
                    // method returns false, while a missing action casts to KeyEventActions.Down.
                    int code = intent.GetIntExtra("keycode", 0);
                    int ac = intent.GetIntExtra("action", 0);
                    switch (code)
                    {
                        case 132:
                            SOS((KeyEventActions)ac);
                            return true;
                        case 142:
                            PTT((KeyEventActions)ac);
                            return true;
                    }
                }
            }
            catch(Exception ex)
            {
                var b = ex.StackTrace;
                EventManager.AddLog?.Invoke(b, LogsState.Error);
            }
            return false;
        }

        void SOS(KeyEventActions action)
        {
            try
            {
                // Any action other than Down, including Multiple, is treated as a release.
                if (action == KeyEventActions.Down)
                {
                    _receiver.SosDown();
                }
                else
                {
                    _receiver.SosUp();
                }
            }
            catch (Exception ex)
            {
                var b = ex.StackTrace;
                EventManager.AddLog?.Invoke(b, LogsState.Error);
            }
        }

        void PTT(KeyEventActions action)
        {
            try
            {
                if (action == KeyEventActions.Down)
                {
                    _receiver.PttDown();
                }
                else
                {
                    _receiver.PttUp();
                }
            }
            catch (Exception ex)
            {
                var b = ex.StackTrace;
                EventManager.AddLog?.Invoke(b, LogsState.Error);
            }
        }
    }
}
