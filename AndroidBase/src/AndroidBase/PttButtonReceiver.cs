/*
 * Routes hardware push-to-talk, SOS and channel-key broadcasts to the app's EventManager events.
 * At construction the receiver reads Build.Manufacturer and Build.Model, GetManufacturerInt maps
 * them to an integer vendor code through static lookup tables, and SetDevive turns that code into
 * AppData feature flags and a vendor-specific PTTBase handler, which OnReceive then gives every
 * broadcast. The public press methods (PttDown/PttUp, SosClicked, ChannelUp/ChannelDown and
 * others) drop repeated key states and raise the matching events, with timers debouncing channel
 * changes and ending SOS presses. The screen size must be recorded through SetDeviceSize or
 * SetDeviceInfo before detection runs, or the small-screen fallback cannot apply.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Timers;
using Android.Content;
using Android.Media;
using Android.Telephony;
using Android.Text;
using Android.Views;
using Android.OS;
using System.Threading;
using MelriLix;

namespace AndroidBase
{
    [BroadcastReceiver(Enabled = true)]
    public class PttButtonReceiver : BroadcastReceiver
    {
        /// <summary>
        /// Press-state flags that make PttDown/PttUp and SosDown/SosUp act only on a change of
        /// state, so a key that reports "down" twice raises a single event.
        /// </summary>
        public bool _pttPressed = false;
        public bool _sosPressed = false;
        /// <summary>
        /// The vendor-specific handler chosen in the constructor; when it is null, OnReceive
        /// ignores all broadcasts and GetFilters returns null.
        /// </summary>
        public PTTBase PttReceiver;
        /// <summary>
        /// Keys are lowercase manufacturer names, in both raw form and the form CleanSymbol
        /// produces (for example "zebra technologies" and "zebratechnologies"), and values are the
        /// vendor codes that SetDevive switches on; several names share one code.
        /// </summary>
        public static Dictionary<string, int> Manufacturers;
        /// <summary>
        /// Model-name table consulted when the manufacturer is not recognised; GetManufacturerInt
        /// tries exact keys first and then any key contained in the model string.
        /// </summary>
        public static Dictionary<string, int> SupportDevices;
        /// <summary>
        /// Last-resort table: GetManufacturerInt checks whether the manufacturer string contains
        /// any of these keys, so "telo systems co" would still map to code 8.
        /// </summary>
        public static Dictionary<string, int> TeloManufacturers;
        /// <summary>
        /// In SetDevive these lists decide whether a model line is logged, and they are compared
        /// against the unmodified, case-sensitive Build.Model rather than the lowercased model.
        /// </summary>
        public static List<string> SonimModels;
        public static List<string> Lex10Models;
        public static List<string> BittiumModels;
        public static List<string> ZebraModels;
        public static List<string> KYOCERAModels;

        static PttButtonReceiver()
        {
            Manufacturers = new Dictionary<string, int> {
                { "sonimtech",      0 },
                {"motorola solutions",1 },
                {"motorolasolutions",1 },
                {"kyocera",2 },
                {"casio",2 },
                {"bittium",3 },
                {"zebra technologies",4 },
                {"zebratechnologies",4 },
                {"cat", 5 },
                {"caterpillar", 6 },
                {"bullittgrouplimited", 7 },
                {"alps", 8 },
                {"tokie", 8 },
                {"telo_te390", 8 },
                {"telote390", 8 },
                {"telo_te390_g", 8 },
                {"telote390g", 8 },
                {"telo systems", 8 },
                {"telo systems ltd", 8 },
                {"telosystems", 8 },
                {"telosystemsltd", 8 },
                {"talkpod", 8 },
                {"telox_mt-100", 8 },
                {"telox_cp-680", 8 },
                {"teloxmt100", 8 },
                {"teloxcp680", 8 },
                {"telox", 8 },
                {"v.photo", 9 },
                {"vphoto", 9 },
                {"malata", 10 },
                {"vertex", 10 },
                {"vertex.", 10 },
                {"ztegota", 11},
                {"caltta", 11},
                {"zte", 11},
                {"caltta technologies",11 },
                {"calttatechnologies", 11 },
                {"inrico", 12 },
                {"unitech", 13 },
                {"ruggear", 14 },
                {"calviria", 15 },
                {"crosscall", 16 },
                {"isafemobile", 17},
                {"estalky", 18},
                {"mt6761", 18 },
                {"kmobile communication co.limited", 18 },
                {"kmobile communication", 18 },
                {"kmobilecommunicationcolimited", 18 },
                {"kmobilecommunication", 18 },
                {"ecom", 19 },
                {"pepperl+fuchs gmbh", 19 },
                {"pepperlfuchsgmbh", 19 },
                {"samsung", 20 },
                {"boxchip", 22},
                {"lynknex", 23},
                {"kirisun", 24 },
                {"novatel", 25 },
                {"n120", 25 },
                {"abell", 26 },
            };
            SupportDevices = new Dictionary<string, int> {
                {"telo_"    , 8 },
                {"telo_te590"    , 8 },
                {"telo_te590p"    , 8 },
                {"telote590"    , 8 },
                {"telote590p"    , 8 },
                {"telo_te580"    , 8 },
                {"telo_te300"    , 8 },
                {"telo_te300k"    , 8 },
                {"telo_te390", 8 },
                {"telo_te390_g", 8 },
                {"telote580"    , 8 },
                {"telote300"    , 8 },
                {"telote300k"    , 8 },
                {"telote390", 8 },
                {"telote390g", 8 },
                {"ev880"    , 8 },
                {"te580p"    , 8 },
                {"te580p_o"    , 8 },
                {"te590p_o"    , 8 },
                {"tet8"    , 8 },
                {"telo_t8"    , 8 },
                {"telo_tet8"    , 8 },
                {"telot8"    , 8 },
                {"telotet8"    , 8 },
                {"t8"    , 8 },
                {"telox_mt-100" , 8 },
                {"telox_cp-680", 8 },
                {"telox_cp680", 8 },
                {"teloxmt100" , 8 },
                {"teloxcp680", 8 },
                {"s-350", 12 },
                {"s350", 12 },
                {"s200", 12 },
                {"tm-7", 12 },
                {"tm-7plus", 12 },
                {"tm7plus", 12 },
                {"tm7", 12 },
                {"rg160", 14 },
                {"rg190", 14 },
                {"rg750", 14 },
                {"rg935", 14 },
                {"e966p", 18 },
                {"e966", 18 },
                {"e550", 18 },
                {"e120", 18 },
                {"e977p", 18 },
                {"e977", 18 },
                {"ex-handy 10", 19 },
                {"smart-ex 02", 19 },
                {"smart-ex02 row", 19 },
                {"ex-handy10 row", 19 },
                {"exhandy10", 19 },
                {"smartex02", 19 },
                {"smartex02row", 19 },
                {"exhandy10row", 19 },
                {"sm-g525f", 20 },
                {"smg525f", 20 },
                {"sm-g556b", 20 },
                {"smg556b", 20 },
                {"n50a", 8 },
                {"n56a", 8 },
                {"n57a", 8 },
                {"n58a", 8 },
                {"n59a", 8 },
                {"a1pro", 22 },
                {"a2pro", 22 },
                {"a3pro", 22 },
                {"px5", 23 },
                {"cx6", 23 },
                {"kirisunt60", 24 },
                {"kirisunt65", 24 },
                {"gp700", 24 },
                {"t60k", 24 },
                {"t65k", 24 },
                {"n120", 25 },
                {"ap100pro", 26 },
                {"ap100 pro", 26 },
                {"ap100_pro", 26 },
            };
            TeloManufacturers = new Dictionary<string, int> {
                {"telo_"    , 8 },
                {"telo systems"    , 8 },
                {"telo"    , 8 },
                {"telosystems"    , 8 },
            };
            SonimModels = new List<string>() { "XP7700", "XP6700", "XP5700", "Smart-Ex 01" };
            Lex10Models = new List<string>() { "LEX F10", "LEX L10ig", "LEX L10i", "LEX L10g", "LEX L10" };
            BittiumModels = new List<string>() { "Bittium Tough Mobile" };
            ZebraModels = new List<string>() { "TC75" };
            KYOCERAModels = new List<string>() {
                "E6810",
                "KYOCERA-E6820",
                "E6830",
                "E6782",
                "E6715",
                "KYOCERA-E6790",
                "E6790TM",
            };

            // The small-screen flag starts false and is set to true later by GetManufacturerInt;
            // it is static, so every instance shares it.
            _screen_120_160 = false;
        }

        /// <summary>
        /// Android creates broadcast receivers through a parameterless constructor, so vendor
        /// detection and handler creation happen here, once per instance.
        /// </summary>
        public PttButtonReceiver() : base()
        {
            // GetPTTReceive also subscribes SetChannel to the home-group event, so constructing a
            // receiver has that side effect as well.
            PttReceiver = GetPTTReceive();

            _pttPressed = false;
            _sosPressed = false;
        }

        /// <summary>
        /// Entry point for every broadcast that matches the handler's filters; the action string is
        /// read once and passed separately so the handler need not read intent.Action again.
        /// </summary>
        public override void OnReceive(Context context, Intent intent)
        {
            string action = intent.Action;

            // Without a handler or an action there is nothing to dispatch, so the broadcast is
            // dropped.
            if (PttReceiver == null || string.IsNullOrEmpty(action))
                return;

            Console.WriteLine("action=" + action);

            PttReceiver.OnReceive(context, action, intent);
        }

        public IntentFilter GetFilters()
        {
            if (PttReceiver != null)
            {
                return PttReceiver.GetFilters();
            }

            return null;
        }

        /// <summary>
        /// Returns the registration priority: int.MaxValue when the handler defines at least one
        /// category, otherwise 999; 999 is also used when no handler exists.
        /// </summary>
        public int GetPriority()
        {
            if (PttReceiver != null)
            {
                if (PttReceiver.Category.Count <= 0)
                {
                    return 999;
                }
                return int.MaxValue;
            }

            return 999;
        }

        protected static Action<int> _setHomeGroupChannel = null;
        /// <summary>
        /// Write-only property that keeps exactly one delegate of this class attached to
        /// EventManager.SetHomeGroupChannel: the previous delegate is removed before the new one is
        /// added, so each new receiver replaces the last one's subscription instead of stacking
        /// another.
        /// </summary>
        protected static Action<int> SetHomeGroupChannel
        {
            set
            {
                if (_setHomeGroupChannel != null)
                    EventManager.SetHomeGroupChannel -= _setHomeGroupChannel;

                if (value != null)
                    EventManager.SetHomeGroupChannel += value;

                _setHomeGroupChannel = value;
            }
        }

        /// <summary>
        /// True when the lowercased Build.Model contains "t8" anywhere, so for example "TELO_T8"
        /// and "TET8" both qualify; any exception while reading the model yields false.
        /// </summary>
        public static bool TeloT8
        {
            get
            {
                try
                {
                    var model = Build.Model;
                    if (!string.IsNullOrEmpty(model))
                    {
                        model = model.ToLower();
                        if (model.Contains("t8"))
                        {
                            return true;
                        }
                    }
                }
                catch { }
                return false;
            }
        }

        /// <summary>
        /// Maps manufacturer and model to a vendor code, or -1 when nothing matches. Both inputs
        /// are lowercased first, and each lookup stage runs only while the result is still -1:
        /// exact manufacturer, symbol-stripped manufacturer, exact model, symbol-stripped model,
        /// model containing a SupportDevices key, and manufacturer containing a TeloManufacturers
        /// key. Example: manufacturer "Telo Systems Ltd" lowercases to "telo systems ltd", which is
        /// found directly and returns 8.
        /// </summary>
        public static int GetManufacturerInt(string manufacturer, string model)
        {
            int VendorType = -1;
            if (!string.IsNullOrEmpty(model)) model = model.ToLowerInvariant();
            if (!string.IsNullOrEmpty(manufacturer)) manufacturer = manufacturer.ToLowerInvariant();

            TryCatchMethod.ActionTryCatch(() =>
            {
                // Normalises orientation so the longer side is the width. Example: 120x160 becomes
                // width 160 and height 120, which passes the 130/162 test; 240x320 does not. Once
                // set, the flag stays true for the life of the process.
                if (_widthPixels > 0 && _heightPixels > 0)
                {
                    var width = _widthPixels < _heightPixels ? _heightPixels : _widthPixels;
                    var height = _widthPixels < _heightPixels ? _widthPixels : _heightPixels;
                    if (height <= 130 && width <= 162)
                    {
                        _screen_120_160 = true;
                    }
                }
            });

            TryCatchMethod.ActionTryCatch(() =>
            {
                // With a null or empty manufacturer every table stage is skipped, even when a
                // model is given, so the result can only be -1 or the small-screen code.
                if (!string.IsNullOrEmpty(manufacturer))
                {
                    VendorType = Manufacturers.ContainsKey(manufacturer) ? Manufacturers[manufacturer] : -1;
                    if (VendorType == -1)
                    {
                        // Retries after removing punctuation and spaces. Example: "pepperl+fuchs
                        // gmbh" matches directly, but a variant such as "pepperl+fuchs-gmbh" only
                        // matches after cleaning turns it into "pepperlfuchsgmbh".
                        manufacturer = CleanSymbol(manufacturer);
                        VendorType = Manufacturers.ContainsKey(manufacturer) ? Manufacturers[manufacturer] : -1;
                    }

                    if (VendorType == -1)
                    {
                        if (!string.IsNullOrEmpty(model))
                        {
                            VendorType = SupportDevices.ContainsKey(model) ? SupportDevices[model] : -1;
                            if (VendorType == -1)
                            {
                                model = CleanSymbol(model);
                                VendorType = SupportDevices.ContainsKey(model) ? SupportDevices[model] : -1;
                            }

                            if (VendorType == -1)
                            {
                                // Substring match that takes the first SupportDevices key found in
                                // the model, in the dictionary's enumeration order; short keys
                                // such as "t8" or "e120" can therefore match longer model names.
                                foreach (var d in SupportDevices)
                                {
                                    if (model.Contains(d.Key))
                                    {
                                        VendorType = d.Value;
                                        break;
                                    }
                                }
                            }
                        }

                        if (VendorType == -1)
                        {
                            foreach (var d in TeloManufacturers)
                            {
                                if (manufacturer.Contains(d.Key))
                                {
                                    VendorType = d.Value;
                                }
                            }
                        }
                    }
                }
            });

            // Code 1000 marks an unrecognised device with a roughly 160x120 screen, which
            // SetDevive handles with the generic factory and simplified mode.
            if (VendorType == -1 && _screen_120_160)
            {
                VendorType = 1000;
            }

            return VendorType;
        }

        /// <summary>
        /// Returns the name with a fixed set of punctuation characters and spaces removed; letters
        /// and digits are kept. Example: "sm-g525f" becomes "smg525f" and "smart-ex 02" becomes
        /// "smartex02". A null or empty name is returned unchanged.
        /// </summary>
        static string CleanSymbol(string name)
        {
            string newName = name;
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (!string.IsNullOrEmpty(name))
                {
                    newName = newName.Replace("_", "");
                    newName = newName.Replace("+", "");
                    newName = newName.Replace(",", "");
                    newName = newName.Replace(".", "");
                    newName = newName.Replace("-", "");
                    newName = newName.Replace("=", "");
                    newName = newName.Replace("?", "");
                    newName = newName.Replace("!", "");
                    newName = newName.Replace(":", "");
                    newName = newName.Replace("(", "");
                    newName = newName.Replace(")", "");
                    newName = newName.Replace(" ", "");
                    newName = newName.Replace("@", "");
                    newName = newName.Replace("%", "");
                    newName = newName.Replace("#", "");
                    newName = newName.Replace("$", "");
                    newName = newName.Replace("&", "");
                    newName = newName.Replace("^", "");
                    newName = newName.Replace("*", "");
                    newName = newName.Replace("\"", "");
                    newName = newName.Replace("'", "");
                    newName = newName.Replace("{", "");
                    newName = newName.Replace("}", "");
                    newName = newName.Replace("[", "");
                    newName = newName.Replace("]", "");
                    newName = newName.Replace("\\", "");
                    newName = newName.Replace("|", "");
                    newName = newName.Replace("<", "");
                    newName = newName.Replace(">", "");
                    newName = newName.Replace("~", "");
                    newName = newName.Replace("`", "");
                }
            });

            return newName;
        }

        static int _heightPixels = 0;
        static int _widthPixels = 0;
        /// <summary>
        /// Records the display size used by the next GetManufacturerInt call; non-positive values
        /// are ignored, so an earlier valid dimension is kept.
        /// </summary>
        public static void SetDeviceSize(int widthPixels, int heightPixels)
        {
            if (widthPixels > 0)
            {
                _widthPixels = widthPixels;
            }

            if (heightPixels > 0)
            {
                _heightPixels = heightPixels;
            }
        }

        static bool _screen_120_160 = false;
        /// <summary>
        /// Applies the vendor code: it sets AppData flags for the device family and, only when a
        /// receiver is supplied, creates the matching PTTBase handler. A null receiver is used by
        /// SetDeviceInfo to set flags without creating a handler. The model is expected to be
        /// lowercased already, because every case compares it against lowercase literals. Returns
        /// null for -1.
        /// </summary>
        public static PTTBase SetDevive(string model, string manufacturer, int manufacturerI, PttButtonReceiver pttButtonReceiver)
        {
            if (manufacturerI == -1)
                return null;

            PTTBase pttReceiver = null;

            switch (manufacturerI)
            {
                case 0:
                    if (SonimModels.Contains(Build.Model))
                        Console.WriteLine("Sonimtech: Model=" + Build.Model);
                    AppData.SupportDevice = true;
                    if (pttButtonReceiver != null)
                        pttReceiver = new PTTSonim(pttButtonReceiver);
                    break;

                case 1:
                    if (Lex10Models.Contains(Build.Model))
                        Console.WriteLine("Motorola Solutions: Model=" + Build.Model);

                    Console.WriteLine("Unsupported Motorola Solutions: Model=" + Build.Model);

                    AppData.SupportDevice = true;
                    if (pttButtonReceiver != null)
                        pttReceiver = new PTTLex10iF10(pttButtonReceiver);
                    break;

                case 2:
                    if (KYOCERAModels.Contains(Build.Model))
                        Console.WriteLine("Kyocera: Model=" + Build.Model);
                    Console.WriteLine("Unsupported Kyocera: Model=" + Build.Model);

                    AppData.SupportDevice = true;
                    if (pttButtonReceiver != null)
                        pttReceiver = new PTTKyocera(pttButtonReceiver);
                    break;

                case 3:
                    if (BittiumModels.Contains(Build.Model))
                        Console.WriteLine("Bittium: Model=" + Build.Model);
                    Console.WriteLine("Unsupported Bittium: Model=" + Build.Model);

                    AppData.SupportDevice = true;
                    if (pttButtonReceiver != null)
                        pttReceiver = new PTTBittium(pttButtonReceiver);
                    break;

                case 4:
                    AppData.SupportDevice = true;
                    if (pttButtonReceiver != null)
                        pttReceiver = new PTTZebraTC(pttButtonReceiver);
                    break;

                case 5:
                    AppData.SupportDevice = true;
                    if (pttButtonReceiver != null)
                        pttReceiver = new PTTCat(pttButtonReceiver);
                    break;

                case 6:
                    AppData.SupportDevice = true;
                    if (pttButtonReceiver != null)
                        pttReceiver = new PTTCat(pttButtonReceiver);
                    break;

                case 7:
                    AppData.SupportDevice = true;
                    if (pttButtonReceiver != null)
                        pttReceiver = new PTTCat(pttButtonReceiver);
                    break;

                // Telo family: te300/te390 models switch to simplified mode, te590p sets its own
                // flag, and te300k also enables the Telo display; a "te300k" model therefore gets
                // both simplified mode and the display flag.
                case 8:
                    AppData.SupportDevice = true;
                    AppData.TelloDevice = true;
                    if (model.Contains("te300") || model.Contains("te390"))
                    {
                        AppData.SimplifiedMode = true;
                    }

                    if (model.Contains("te590p"))
                    {
                        AppData.Tello590P = true;
                    }

                    if (model.Contains("te300k"))
                    {
                        AppData.TeloDisplayEnable = true;
                    }
                    if (pttButtonReceiver != null)
                        pttReceiver = new PTTTelo(pttButtonReceiver);
                    break;

                case 9:
                    AppData.SupportDevice = true;
                    if (pttButtonReceiver != null)
                        pttReceiver = new PTTVPhoto(pttButtonReceiver);
                    break;

                case 10:
                    AppData.SupportDevice = true;
                    if (pttButtonReceiver != null)
                        pttReceiver = new PTTCyrus(pttButtonReceiver);
                    break;

                case 11:
                    AppData.SupportDevice = true;
                    if (pttButtonReceiver != null)
                        pttReceiver = new PTTCaltta(pttButtonReceiver);
                    break;

                case 12:
                    // Hyphenated and plain spellings are both tested because the model may arrive
                    // either raw or symbol-stripped, depending on the caller. The second test is
                    // true for any model containing both "350" and an "s", for example "s-350" or
                    // "s350".
                    if (model.Contains("tm-7plus") || model.Contains("tm7plus"))
                        AppData.InricoTM7 = true;
                    if (model.Contains("350") && model.Contains("s"))
                        AppData.Inrico350 = true;
                    AppData.SupportDevice = true;
                    if (pttButtonReceiver != null)
                        pttReceiver = new PTTInrico(pttButtonReceiver);
                    break;

                case 13:
                    AppData.SupportDevice = true;
                    if (pttButtonReceiver != null)
                        pttReceiver = new PTTUnitech(pttButtonReceiver);
                    break;

                case 14:
                    AppData.SupportDevice = true;
                    AppData.Ruggear = true;
                    // The RG190 is the one Ruggear model here that gets the 160x120 layout and
                    // simplified mode; all other Ruggear models receive only the general Ruggear
                    // flag.
                    if (model.Contains("rg190"))
                    {
                        AppData.RuggearRG190 = true;
                        AppData.SimplifiedMode = true;
                        AppData.DisplayEnable_160_120 = true;
                    }
                    if (pttButtonReceiver != null)
                        pttReceiver = new PTTRugGear(pttButtonReceiver);
                    break;

                case 15:
                    AppData.SupportDevice = true;
                    // "360" alone also matches, so any Calviria model containing those digits sets
                    // the flag.
                    if (model.Contains("mnc360") || model.Contains("360"))
                        AppData.Calviria360 = true;
                    if (pttButtonReceiver != null)
                        pttReceiver = new PTTCalviria(pttButtonReceiver);
                    break;

                case 16:
                    AppData.SupportDevice = true;
                    if (pttButtonReceiver != null)
                        pttReceiver = new PTTCrosscall(pttButtonReceiver);
                    break;

                case 17:
                    AppData.SupportDevice = true;
                    if (pttButtonReceiver != null)
                        pttReceiver = new PTTIsafe(pttButtonReceiver);
                    break;

                case 18:
                    AppData.SupportDevice = true;
                    // Model "e120" in this family is treated like the Novatel N120, with the small
                    // display and simplified mode.
                    if (model.Contains("e120"))
                    {
                        AppData.EstalkyEnable = true;
                        AppData.NovatelN120 = true;
                        AppData.DisplayEnable_160_120 = true;
                        AppData.SimplifiedMode = true;
                    }
                    if (pttButtonReceiver != null)
                        pttReceiver = new PTTEstalky(pttButtonReceiver);
                    break;

                case 19:
                    AppData.SupportDevice = true;
                    if (pttButtonReceiver != null)
                        pttReceiver = new PTTEcom(pttButtonReceiver);
                    break;

                case 20:
                    AppData.Samsung = true;
                    AppData.SupportDevice = true;
                    if (pttButtonReceiver != null)
                        pttReceiver = new PTTSamsung(pttButtonReceiver);
                    break;

                case 22:
                    AppData.SupportDevice = true;
                    if (pttButtonReceiver != null)
                        pttReceiver = new PTTBoxchip(pttButtonReceiver);
                    break;

                case 23:
                    AppData.SupportDevice = true;
                    if (pttButtonReceiver != null)
                        pttReceiver = new PTTLynknex(pttButtonReceiver);
                    break;

                case 24:
                    AppData.SupportDevice = true;
                    // The following block tests AppData.NovatelN120 rather than the model, so it
                    // also applies when that flag was already true before this call.
                    if (model.Contains("t60") || model.Contains("t65"))
                        AppData.KirisunEnable = true;
                    if (model.Contains("gp700"))
                        AppData.NovatelN120 = true;
                    if (AppData.NovatelN120)
                    {
                        AppData.SimplifiedMode = true;
                        AppData.DisplayEnable_160_120 = true;
                    }
                    if (pttButtonReceiver != null)
                        pttReceiver = new PTTKirisun(pttButtonReceiver);
                    break;

                case 25:
                    AppData.SupportDevice = true;
                    AppData.NovatelEnable = true;
                    // Because of the guard, a null manufacturer cannot stop the N120 check from
                    // ending quietly; the N120 flag can come from either the model or the
                    // manufacturer string.
                    TryCatchMethod.ActionTryCatch(() =>
                    {
                        if (model.Contains("n120") || manufacturer.Contains("n120"))
                            AppData.NovatelN120 = true;
                    });
                    if (AppData.NovatelN120)
                    {
                        AppData.SimplifiedMode = true;
                        AppData.DisplayEnable_160_120 = true;
                    }
                    if (pttButtonReceiver != null)
                        pttReceiver = new PTTNovatel(pttButtonReceiver);
                    break;

                case 26:
                    AppData.Abell = true;
                    if (model.Contains("ap100"))
                        AppData.AbellAp100 = true;
                    AppData.SimplifiedMode = true;
                    AppData.DisplayEnable_160_120 = true;
                    if (pttButtonReceiver != null)
                        pttReceiver = new PTTAbell(pttButtonReceiver);
                    break;

                // Code 1000 comes from GetManufacturerInt for unrecognised small screens; it uses
                // the generic PTTFactory but forces the 160x120 simplified layout, and it leaves
                // SupportDevice untouched.
                case 1000:
                    AppData.AllDevice160_120 = true;
                    AppData.SimplifiedMode = true;
                    AppData.DisplayEnable_160_120 = true;
                    if (pttButtonReceiver != null)
                        pttReceiver = new PTTFactory(pttButtonReceiver);
                    break;

                // Any code without its own case, such as 21, marks the device as unsupported and
                // falls back to the generic factory.
                default:
                    AppData.SupportDevice = false;
                    Console.WriteLine("Generic: Model=" + Build.Model);
                    if (pttButtonReceiver != null)
                        pttReceiver = new PTTFactory(pttButtonReceiver);
                    break;
            }

            // A small screen forces the simplified 160x120 layout on any vendor that did not
            // already switch to simplified mode; when a case has already set SimplifiedMode, this
            // block does nothing further.
            if (!AppData.SimplifiedMode && _screen_120_160)
            {
                AppData.DisplayEnable_160_120 = true;
                AppData.AllDevice160_120 = true;
                AppData.SimplifiedMode = true;
            }

            return pttReceiver;
        }

        /// <summary>
        /// Runs detection for AppData flags only, since SetDevive receives no receiver. Unlike
        /// SetDeviceSize, it stores the dimensions even when they are zero or negative, which turns
        /// the small-screen test off. The model is symbol-stripped here before lookup, so the later
        /// model checks see forms such as "tm7plus" rather than "tm-7plus".
        /// </summary>
        public static void SetDeviceInfo(int widthPixels, int heightPixels)
        {
            _widthPixels = widthPixels;
            _heightPixels = heightPixels;

            TryCatchMethod.ActionTryCatch(() =>
            {
                var manufacturer = Build.Manufacturer;
                var model = Build.Model;

                if (!string.IsNullOrEmpty(model))
                {
                    model = model.ToLowerInvariant();
                    model = CleanSymbol(model);
                }

                if (!string.IsNullOrEmpty(manufacturer))
                {
                    manufacturer = manufacturer.ToLowerInvariant();
                }

                var manufacturerI = GetManufacturerInt(manufacturer, model);

                SetDevive(model, manufacturer, manufacturerI, null);
            });
        }

        /// <summary>
        /// Subscribes SetChannel to the home-group event, logs the raw device identity, and then
        /// detects the vendor from lowercased but not symbol-stripped names. When no vendor is
        /// found it returns a generic PTTFactory without calling SetDevive, so AppData flags stay
        /// as they were.
        /// </summary>
        public PTTBase GetPTTReceive()
        {
            SetHomeGroupChannel = new Action<int>(SetChannel);

            EventManager.AddLog?.Invoke("Get PTTReceive", LogsState.Debug);

            var manufacturer = Build.Manufacturer;
            var model = Build.Model;

            if (manufacturer != null)
            {
                var t = "Manufacturer=" + manufacturer;
                if (model != null)
                {
                    t += "Model=" + model;
                }
                EventManager.AddLog?.Invoke(t, LogsState.Debug);
            }
            else
            {
                EventManager.AddLog?.Invoke("Manufacturer=NULL", LogsState.Debug);
            }

            if (!string.IsNullOrEmpty(model))
            {
                model = model.ToLowerInvariant();
            }

            if (!string.IsNullOrEmpty(manufacturer))
            {
                manufacturer = manufacturer.ToLowerInvariant();
            }

            var manufacturerI = GetManufacturerInt(manufacturer, model);
            if (manufacturerI == -1)
            {
                return new PTTFactory(this);
            }

            return SetDevive(model, manufacturer, manufacturerI, this);
        }

        /// <summary>
        /// Raises the release event only when a press is in progress, so a second "up" from the
        /// same or another broadcast is ignored.
        /// </summary>
        public void PttUp()
        {
            if (!_pttPressed)
                return;
            Console.WriteLine("PttUp");
            _pttPressed = false;
            EventManager.PTTHardButtonEvent?.Invoke(false, PTTModeType.ONLY_BUTTON);
        }

        /// <summary>
        /// Reports false when reading AppData.AppInBackground throws, so a failure is treated as
        /// foreground and PttDown skips waking the app.
        /// </summary>
        public bool AppInBackground
        {
            get
            {
                try
                {
                    return AppData.AppInBackground;
                }
                catch
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Acts only on the first "down" of a press. When the app is in the background it requests
        /// power-on and opens the app before raising the press event, so the UI is brought up for
        /// the transmission; a failure there still lets the press event go out.
        /// </summary>
        public void PttDown()
        {
            if (_pttPressed)
                return;
            Console.WriteLine("PttDown");
            _pttPressed = true;

            try
            {
                if (AppInBackground)
                {
                    EventManager.PowerOn?.Invoke();
                    EventManager.OpenApp?.Invoke();
                }
            }
            catch { }

            EventManager.PTTHardButtonEvent?.Invoke(true, PTTModeType.ONLY_BUTTON);
        }

        public void PttClicked()
        {
            Console.WriteLine("PttClicked");
        }

        /// <summary>
        /// Ends an SOS press: it fires SOSHardButtonEvent once, clears the flag and cancels the
        /// alarm timer, so a later timer tick or a repeated "up" does nothing.
        /// </summary>
        public void SosUp()
        {
            if (!_sosPressed)
                return;
            Console.WriteLine("SosUp");
            _sosPressed = false;
            EventManager.SOSHardButtonEvent?.Invoke();
            StopTimerAlarm();
        }

        /// <summary>
        /// Only marks the press; the SOS event itself is raised on release, in SosUp.
        /// </summary>
        public void SosDown()
        {
            if (_sosPressed)
                return;

            Console.WriteLine("SosDown");
            _sosPressed = true;
        }

        /// <summary>
        /// Index of the selected home group among visible groups, kept within 0..GetCount-1 by the
        /// Channel setter.
        /// </summary>
        int _channel;
        /// <summary>
        /// One-shot 100 ms timer that delays ChannelChangedEvent until channel changes stop.
        /// </summary>
        System.Timers.Timer _timerChanged;
        /// <summary>
        /// Time and action name of the last accepted channel-up press, used by ChannelUp to filter
        /// duplicates; the next two fields do the same for channel-down.
        /// </summary>
        DateTime _timeUp;
        string _channelUpAction;
        DateTime _timeDown;
        string _channelDownAction;
        /// <summary>
        /// One-shot 1 s timer that ends an SOS press started by SosClicked.
        /// </summary>
        System.Timers.Timer _timeAlarm;

        /// <summary>
        /// The setter wraps around the visible-group range: with 5 visible groups, -1 becomes 4 and
        /// 5 becomes 0. With no visible groups the maximum is -1, so any value becomes 0, except
        /// -1, which stays -1. Each set restarts the debounce timer instead of raising the event at
        /// once.
        /// </summary>
        public int Channel
        {
            set
            {
                var max = GetCount - 1;
                _channel = value;
                if (_channel < 0)
                {
                    _channel = max;
                }

                if (_channel > max)
                {
                    _channel = 0;
                }

                StartTimerChannelChanged();
            }
            get
            {
                return _channel;
            }
        }

        /// <summary>
        /// Counts groups whose state is not AreaNoDisplay, so hidden groups take no place in
        /// channel cycling; a null or empty list gives 0.
        /// </summary>
        int GetCount
        {
            get
            {
                if (AppData.GroupList == null || AppData.GroupList.Count == 0)
                {
                    return 0;
                }

                int count = 0;
                foreach (var item in AppData.GroupList)
                {
                    if (item.Value.State == RadioState.AreaNoDisplay)
                    {
                        continue;
                    }

                    count++;
                }

                return count;
            }
        }

        /// <summary>
        /// Handler for EventManager.SetHomeGroupChannel: it syncs the index from elsewhere without
        /// wrapping, without the debounce timer and without raising ChannelChangedEvent, which
        /// keeps it from echoing the change back; negative values are ignored.
        /// </summary>
        void SetChannel(int channel)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (channel >= 0)
                {
                    _channel = channel;
                }
            });
        }

        protected void StopTimerChannelChanged()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (_timerChanged != null)
                {
                    _timerChanged.Stop();
                    _timerChanged = null;
                }
            });
        }

        /// <summary>
        /// Each call stops and replaces any pending timer, so a burst of changes less than 100 ms
        /// apart produces a single ChannelChangedEvent carrying the final Channel. The event is
        /// raised on the main thread, because Timer.Elapsed runs on a thread-pool thread.
        /// </summary>
        protected void StartTimerChannelChanged()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                StopTimerChannelChanged();
                _timerChanged = new System.Timers.Timer(100);
                _timerChanged.Elapsed += ((sender, e) =>
                {
                    MainThread.Work(() =>
                    {
                        EventManager.ChannelChangedEvent?.Invoke(Channel);
                    });
                });
                _timerChanged.AutoReset = false;
                _timerChanged.Start();
            });
        }

        /// <summary>
        /// When home-group changes are not allowed, it plays the end tone and leaves the channel
        /// alone; otherwise the index goes through the wrapping Channel setter, so index 7 with 5
        /// visible groups selects 0.
        /// </summary>
        public void SetChannelByIndex(int channel)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (!AppData.CurrentRegisterService.ChangeHomeGroup)
                {
                    EventManager.PlayEnd?.Invoke();
                    return;
                }

                Channel = channel;
                Console.WriteLine("ChannelByIndex");
            });
        }

        /// <summary>
        /// Adds a suffix to actionName that says how the key state was delivered, then passes the
        /// result to the callback: ".ChannelEvent.PE.down/up" for a parcelable KeyEvent extra,
        /// ".ChannelEvent.SE.down/up" for a string extra equal to the enum name "Down" or "Up", and
        /// the bare name otherwise. Example: "x" with a KeyEvent down becomes
        /// "x.ChannelEvent.PE.down". ChannelUp and ChannelDown use these suffixes to recognise the
        /// two halves of one press.
        /// </summary>
        public void ChannelEvent(string actionName, Intent intent, Action<string> action)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {

                var keyEvent = (KeyEvent)intent.GetParcelableExtra(Intent.ExtraKeyEvent);
                if (keyEvent != null)
                {
                    if (keyEvent.Action == KeyEventActions.Down)
                    {
                        action?.Invoke(actionName + ".ChannelEvent.PE.down");
                        return;
                    }
                    else
                    if (keyEvent.Action == KeyEventActions.Up)
                    {
                        action?.Invoke(actionName + ".ChannelEvent.PE.up");
                        return;
                    }
                }
                else
                {
                    if (intent.Extras != null && intent.Extras.ContainsKey(Intent.ExtraKeyEvent))
                    {
                        var keyEventSe = intent.GetStringExtra(Intent.ExtraKeyEvent);
                        if (!string.IsNullOrEmpty(keyEventSe))
                        {
                            if (TextUtils.Equals(keyEventSe, KeyEventActions.Down.ToString()))
                            {
                                action?.Invoke(actionName + ".ChannelEvent.SE.down");
                                return;
                            }
                            else
                            if (TextUtils.Equals(keyEventSe, KeyEventActions.Up.ToString()))
                            {
                                action?.Invoke(actionName + ".ChannelEvent.SE.up");
                                return;
                            }
                        }
                    }
                }

                action?.Invoke(actionName);
            });
        }

        /// <summary>
        /// True when two different action strings match once ".down" and ".up" are removed, that
        /// is, when they are the down and up halves of one key press. Example:
        /// "k.ChannelEvent.PE.down" then "k.ChannelEvent.PE.up" both reduce to "k.ChannelEvent.PE",
        /// which returns true. Null, empty or identical inputs give false.
        /// </summary>
        bool UpDownEvent(string oldAct, string newAct)
        {
            bool ret = false;

            TryCatchMethod.ActionTryCatch(() =>
            {
                if (!string.IsNullOrEmpty(oldAct) && !string.IsNullOrEmpty(newAct) && !oldAct.Equals(newAct))
                {
                    oldAct = oldAct.Replace(".down", "", StringComparison.InvariantCultureIgnoreCase);
                    oldAct = oldAct.Replace(".up", "", StringComparison.InvariantCultureIgnoreCase);

                    newAct = newAct.Replace(".down", "", StringComparison.InvariantCultureIgnoreCase);
                    newAct = newAct.Replace(".up", "", StringComparison.InvariantCultureIgnoreCase);

                    ret = oldAct.Equals(newAct);
                }
            });

            return ret;
        }

        public void ChannelUp(string action)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                // The release half of a press already counted on its down event is ignored, so one
                // physical press moves the channel once.
                if (UpDownEvent(_channelUpAction, action))
                {
                    return;
                }

                if (!AppData.CurrentRegisterService.ChangeHomeGroup)
                {
                    EventManager.PlayEnd?.Invoke();
                    return;
                }
                // The press is accepted when there is no earlier action, when it repeats the same
                // action name, or when more than 100 ms have passed. A different action name
                // arriving within 100 ms, such as the same press delivered through a second
                // broadcast, is dropped.
                if (string.IsNullOrEmpty(_channelUpAction) || _channelUpAction.Equals(action) || (AppData.DataTimeNow - _timeUp).TotalMilliseconds > 100)
                {
                    _channelUpAction = action;
                    _timeUp = AppData.DataTimeNow;
                    Channel += 1;
                    Console.WriteLine("ChannelUp");
                    EventManager.AddLog.Invoke("ChannelUp ACTION=" + action, LogsState.Debug);
                }
            });
        }

        public void ChannelDown(string action)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                // Same filtering as ChannelUp, using its own last-action and time fields, so up
                // and down presses never suppress each other.
                if (UpDownEvent(_channelDownAction, action))
                {
                    return;
                }
                if (!AppData.CurrentRegisterService.ChangeHomeGroup)
                {
                    EventManager.PlayEnd?.Invoke();
                    return;
                }
                if (string.IsNullOrEmpty(_channelDownAction) || _channelDownAction.Equals(action) || (AppData.DataTimeNow - _timeDown).TotalMilliseconds > 100)
                {
                    _channelDownAction = action;
                    _timeDown = AppData.DataTimeNow;
                    Channel -= 1;
                    Console.WriteLine("ChannelDown");
                    EventManager.AddLog.Invoke("ChannelDown ACTION=" + action, LogsState.Debug);
                }
            });
        }

        public void KeycodeSure()
        {
            Console.WriteLine("KeycodeSure");
            EventManager.KeycodeSure?.Invoke();
        }

        public void StopTimerAlarm()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (_timeAlarm != null)
                    _timeAlarm.Stop();
                _timeAlarm = null;
            });
        }

        /// <summary>
        /// Reuses one timer: every call restarts the 1 s countdown, so repeated SOS clicks push the
        /// release back until one second after the last click. When the timer fires it runs SosUp
        /// on the main thread.
        /// </summary>
        public void StartTimerAlarm()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                if (_timeAlarm == null)
                {
                    _timeAlarm = new System.Timers.Timer(1000);
                    _timeAlarm.Elapsed += ((sender, e) =>
                    {
                        MainThread.Work(() =>
                        {
                            SosUp();
                            StopTimerAlarm();
                        });
                    });
                    _timeAlarm.AutoReset = false;
                }

                _timeAlarm.Stop();
                _timeAlarm.Start();
            });
        }

        /// <summary>
        /// Starts an SOS press that ends without a release key: SosDown marks the press, and the
        /// alarm timer calls SosUp one second later unless a real release comes first.
        /// </summary>
        public void SosClicked()
        {
            SosDown();
            StartTimerAlarm();
        }
    }
}
