/*
 * Central receiver for hardware push-to-talk, SOS and channel buttons. At construction it picks a
 * maker-specific PTTBase handler from Build.Manufacturer, falling back to Build.Model for Telo
 * devices and to PTTFactory otherwise. The host registers it with GetFilters, and OnReceive hands
 * every intent to that handler, which calls back into PttDown, PttUp, SosDown, SosUp, SosClicked,
 * ChannelUp, ChannelDown or StopTimerAlarm. These methods debounce with the _pttPressed and
 * _sosPressed flags and two one-shot timers, then raise EventManager events.
 */
using Android.App;
using Android.Content;
using Android.Runtime;
using Android.Views;
using GartaRo;
using System;
using System.Collections.Generic;

using Android.Media;
using Java.Util;
using Telo.Android;
using static GartaRo.MainController;
using ZTEGota;
using Android.Views.InputMethods;
using Android.OS;
using Java.Lang;

namespace GartaRo
{
    public class PttButtonReceiver : BroadcastReceiver
    {
        /// <summary>
        /// True between an accepted PttDown and the next PttUp. Repeated down or up broadcasts
        /// therefore raise PTTHardButtonEvent only once per press.
        /// </summary>
        public bool _pttPressed;
        /// <summary>
        /// Set by SosDown and cleared by SosUp. While it is set, further SosDown calls are ignored.
        /// </summary>
        public bool _sosPressed;

        public PTTBase PttReceiver;

        /// <summary>
        /// Keys are lower-cased Build.Manufacturer values. Each value is a code that GetPTTReceive
        /// maps to a handler class, and several makers share a code, for example "kyocera" and
        /// "casio" both use 2.
        /// </summary>
        public Dictionary<string, int> Manufacturers = new Dictionary<string, int>
        {
            { "sonimtech", 0 }, //Sonim
            { "motorola solutions", 1 }, //motorola
            { "kyocera", 2 }, // kyocera
            { "casio", 2 }, // kyocera
            { "bittium", 3 }, //bittium
            { "zebra technologies", 4 }, //zebra
            { "cat", 5 }, // Caterpillar
            { "caterpillar", 6 }, // Caterpillar
            { "bullittgrouplimited", 7 },
            { "alps", 8 }, // Alps
            { "tokie", 8 }, // Alps
            { "telo_te390", 8 }, // Alps
            { "v.photo", 9 }, // Vphoto
            { "malata", 10 }, // Malata
            { "vertex", 10 }, // Malata
            { "vertex.", 10 }, // Malata
            { "ztegota", 11 },// Caltta
            { "caltta", 11 }// Caltta
        };

        /// <summary>
        /// Consulted with the lower-cased Build.Model only when the manufacturer is unknown. Every
        /// entry maps to 8, the PTTAlps handler.
        /// </summary>
        public Dictionary<string, int> TeloDevices = new Dictionary<string, int>
        {
            { "telo_te590", 8 }, // telo
            { "telo_te580", 8 }, // telo
            { "telo_te300", 8 }, // telo
            { "telo_te300k", 8 }, // telo
            { "telo_te390", 8 } // telo

        };

        /// <summary>
        /// The model lists below are used only to choose a console message. Matching is exact and
        /// case-sensitive, and an unlisted model still gets the maker's handler.
        /// </summary>
        public List<string> SonimModels = new List<string>
        {
            "XP7700",
            "XP6700",
            "XP5700",
            "Smart-Ex 01"
        };

        public List<string> Lex10Models = new List<string>
        {
            "LEX F10",
            "LEX L10ig",
            "LEX L10i",
            "LEX L10g",
            "LEX L10"
        };

        public List<string> BittiumModels = new List<string>
        {
            "Bittium Tough Mobile"
        };

        public List<string> ZebraModels = new List<string>
        {
            "TC75"
        };

        public List<string> KYOCERAModels = new List<string>
        {
            "E6810",
            "KYOCERA-E6820",
            "E6830",
            "E6782",
            "E6715",
            "KYOCERA-E6790",
            "E6790TM"
        };

        public PttButtonReceiver()
        {
            // The handler is fixed once here, so GetFilters and OnReceive both use the one chosen
            // at construction.
            PttReceiver = GetPTTReceive();
            _pttPressed = false;
            _sosPressed = false;
            _channelLocked = false;
        } 

        public override void OnReceive(Context context, Android.Content.Intent intent)
        {
            string action = intent.Action;
            // Intents with a null or empty action are dropped before logging.
            if (PttReceiver == null || string.IsNullOrEmpty(action))
                return;

            System.Console.WriteLine("action=" + action);
            PttReceiver.OnReceive(context, action, intent);
        }

        /// <summary>
        /// Returns the chosen handler's filter for registering this receiver. It returns null only
        /// if PttReceiver has been set to null after construction.
        /// </summary>
        public IntentFilter GetFilters()
        {
            if (PttReceiver != null)
                return PttReceiver.GetFilters();
            else
                return null;
        }

        public PTTBase GetPTTReceive()
        {
            string manuf = Android.OS.Build.Manufacturer;
            int manufacturer = -1;
            if (!string.IsNullOrEmpty(manuf))
            {
                manuf = manuf.ToLower();
                // Example: Build.Manufacturer "SonimTech" becomes "sonimtech", which gives code 0
                // and a PTTSonim handler. An unknown maker leaves -1 and moves on to the model
                // lookup.
                manufacturer = Manufacturers.ContainsKey(manuf) ? Manufacturers[manuf] : -1;
                if (manufacturer == -1)
                {
                    string model = Android.OS.Build.Model;
                    if (!string.IsNullOrEmpty(model))
                    {
                        model = model.ToLower();
                        // Example: an unknown maker with model "TELO_TE590" becomes "telo_te590",
                        // which gives code 8 and a PTTAlps handler.
                        manufacturer = TeloDevices.ContainsKey(model) ? TeloDevices[model] : -1;

                    }
                }
                
            }

            // An empty manufacturer, or neither lookup matching, selects the generic PTTFactory
            // handler.
            if (manufacturer == -1)
                return new PTTFactory(this);
            
            switch (manufacturer)
            {
                case 0:
                    // Sonim
                    if(SonimModels.Contains(Android.OS.Build.Model))
                        System.Console.WriteLine("Sonimtech: Model=" + Android.OS.Build.Model);
                    else
                        System.Console.WriteLine("Unsupported Sonimtech: Model=" + Android.OS.Build.Model);
                    return new PTTSonim(this);

                case 1:
                    // motorola
                    if (Lex10Models.Contains(Android.OS.Build.Model))
                        System.Console.WriteLine("Motorola Solutions: Model=" + Android.OS.Build.Model);
                    else
                        System.Console.WriteLine("Unsupported Motorola Solutions: Model=" + Android.OS.Build.Model);
                    return new PTTLex10iF10(this);

                case 2:
                    // kyocera
                    if (KYOCERAModels.Contains(Android.OS.Build.Model))
                        System.Console.WriteLine("Kyocera: Model=" + Android.OS.Build.Model);
                    else
                        System.Console.WriteLine("Unsupported Kyocera: Model=" + Android.OS.Build.Model);
                    return new PTTKyocera(this);

                case 3:
                    // bittium
                    if (BittiumModels.Contains(Android.OS.Build.Model))
                        System.Console.WriteLine("Bittium: Model=" + Android.OS.Build.Model);
                    else
                        System.Console.WriteLine("Unsupported Bittium: Model=" + Android.OS.Build.Model);
                    return new PTTBittium(this);
                
                case 4:
                    // zebra
                    return new PTTZebraTC(this);

                case 5:
                    // Caterpillar
                    return new PTTCat(this);

                case 6:
                    return new PTTCat(this);

                case 7:
                    return new PTTCat(this);

                case 8:
                    // Alps
                    return new PTTAlps(this);

                case 9:
                    // Vphoto
                    return new PTTVPhoto(this);

                case 10:
                    // Malata (Vertex)
                    return new PTTCyrus(this);

                case 11:
                    // Caltta
                    return new PTTCaltta(this);

                // Reached only by a code outside 0–11, which neither dictionary currently
                // contains.
                default:
                        System.Console.WriteLine("Generic: Model=" + Android.OS.Build.Model);
                        return new PTTFactory(this);
            }            
        }

        public void PttUp()
        {
            // A release without a recorded press is ignored, so PTTHardButtonEvent(false) always
            // follows an earlier PTTHardButtonEvent(true).
            if (!_pttPressed)
                return;

            System.Console.WriteLine("PttUp");
            _pttPressed = false;
            EventManager.PTTHardButtonEvent?.Invoke(false);
        }

        public bool AppInBackground
        {
            get
            {
                try
                {
                    // Any exception while reading NavigationUi, such as an uninitialised instance,
                    // counts as being in the foreground.
                    return NavigationUi.Instance.AppInBackground;
                }
                catch
                {
                    return false;
                }
            }
        }
        public void PttDown()
        {
            if (_pttPressed)
                return;

            System.Console.WriteLine("PttDown");
            // The flag is set before the foreground attempt, so a failure to open the app still
            // counts as a press, and the event below still fires.
            _pttPressed = true;

            try
            {
                if (AppInBackground)
                {
                    // Brings the app forward and calls PowerOn before the PTT event is raised, so
                    // subscribers run with the main activity open.
                    NavigationUi.Instance.AppActivityMain.OpenApp();
                    NavigationUi.Instance.AppActivityMain.PowerOn();
                }
            }
            catch { }

            EventManager.PTTHardButtonEvent?.Invoke(true);

        }

        public void PttClicked()
        {
            System.Console.WriteLine("PttClicked");
        }

        public void SosUp()
        {
            if (!_sosPressed)
                return;

            System.Console.WriteLine("SosUp");
            _sosPressed = false;
            // This is the only place SOSHardButtonEvent is raised. SosDown itself raises nothing.
            EventManager.SOSHardButtonEvent?.Invoke();
        }

        public void SosDown()
        {
            if (_sosPressed)
                return;

            System.Console.WriteLine("SosDown");
            _sosPressed = true;
        }

        /// <summary>
        ///  Call instead portsip onChannelUp
        /// </summary>
        public void ChannelUp()
        {
            // A second channel press within 200 ms of the last accepted one is dropped.
            if (_channelLocked)
                return;

            System.Console.WriteLine("ChannelUp");
            EventManager.ChannelChangedEvent?.Invoke(true);
            // Each accepted press locks channel changes until the timer below fires.
            StartTimerChannel();
        }

        /// <summary>
        /// Call instead portsip onChannelDown
        /// </summary>
        public void ChannelDown()
        {
            if (_channelLocked)
                return;

            System.Console.WriteLine("ChannelDown");
            EventManager.ChannelChangedEvent?.Invoke(false);
            StartTimerChannel();
        }

        /// <summary>
        ///  Call instead portsip KeycodeSure
        /// </summary>
        public void KeycodeSure()
        {
            System.Console.WriteLine("KeycodeSure");
            EventManager.KeycodeSure?.Invoke();
        }

        /// <summary>
        /// One-shot 200 ms timer. While it exists, _channelLocked stays true.
        /// </summary>
        private System.Timers.Timer _timeChannel;
        /// <summary>
        /// One-shot 1000 ms timer that reports a pending SOS press.
        /// </summary>
        private System.Timers.Timer _timeAlarm;
        private bool _channelLocked;
        public void StopTimerChannel()
        {
            try
            {
                // The timer is discarded rather than reused, so the next StartTimerChannel creates
                // a new one.
                _timeChannel?.Stop();
                _timeChannel = null;
                _channelLocked = false;

            }
            catch { }
        }

        public void StartTimerChannel()
        {
            try
            {
                _channelLocked = true;
                // The lock is set even if a timer already exists. In that case the running timer
                // will still clear it when it fires.
                if (_timeChannel == null)
                {
                    _timeChannel = new System.Timers.Timer
                    {
                        Interval = 200
                    };
                    _timeChannel.Elapsed += (sender, e) =>
                    {
                        // Elapsed runs on a thread-pool thread, so the unlock is posted to the
                        // main thread, where the channel methods also run.
                        MainController.Instance.OnMainThread(() => StopTimerChannel());                        
                    };
                    _timeChannel.AutoReset = false;
                    _timeChannel.Start();
                }
            }
            catch { }
        }

        public void StopTimerAlarm()
        {
            try
            {
                _timeAlarm?.Stop();
                // Cancelling before the second passes suppresses the SOS event but leaves
                // _sosPressed true. The next SosClicked then skips SosDown and only restarts the
                // timer.
                _timeAlarm = null;
            }
            catch { }
        }

        public void StartTimerAlarm()
        {
            try
            {
                if (_timeAlarm == null)
                {
                    _timeAlarm = new System.Timers.Timer
                    {
                        Interval = 1000
                    };
                    _timeAlarm.Elapsed += (sender, e) =>
                    {
                        MainController.Instance.OnMainThread(() =>
                        {
                            SosUp();
                            StopTimerAlarm();
                        });
                    };
                    _timeAlarm.AutoReset = false;
                }
                // Stop followed by Start restarts the countdown. A burst of SOS intents therefore
                // reports once, one second after the last one.
                _timeAlarm.Stop();
                _timeAlarm.Start();
            }
            catch { }
        }

        /// <summary>
        /// Used for SOS intents that arrive without a separate release. It records the press at
        /// once and, through StartTimerAlarm, calls SosUp to raise the SOS event one second later.
        /// </summary>
        public void SosClicked()
        {

            SosDown();            
            StartTimerAlarm();
        }
    }
}
