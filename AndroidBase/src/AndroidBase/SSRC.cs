using System;
using System.Runtime.InteropServices;
using Android.OS;  

namespace AndroidBase
{
    public class SSRC
    {
        //Allows to call the “InitReceiveRTPCallback” function from DLL Native code.
        //Android Studio -> Create new Project-> AAR Library with CPP
        //https://software.intel.com/content/www/us/en/develop/articles/using-native-code-data-plane-processing-in-android-application.html
        [DllImport("plugin.so", CallingConvention = CallingConvention.Cdecl)]//dllName
        internal static extern void InitReceiveRTPCallback(DebugCallback debugCallback);

        [DllImport("plugin.so", EntryPoint = "InserDataValue", CallingConvention = CallingConvention.Cdecl)]//dllName
        internal static extern bool InsertVal(ulong sesId, uint val);

        [DllImport("plugin.so", EntryPoint = "GetValue", CallingConvention = CallingConvention.Cdecl)]//dllName
        private static extern uint GetVal (ulong sesId);

        [DllImport("plugin.so", EntryPoint = "GetValueUINT", CallingConvention = CallingConvention.Cdecl)]//dllName
        private static extern uint GetValInt(ulong sesId);
        [DllImport("plugin.so", CallingConvention = CallingConvention.Cdecl)]//dllName
        private static extern bool Clear();

        [DllImport("plugin.so", CallingConvention = CallingConvention.Cdecl)]//dllName
        private static extern bool EnableDebug(bool val);

        [DllImport("plugin.so", CallingConvention = CallingConvention.Cdecl)]//dllName
        private static extern bool EnableCSRC(bool val);

        [DllImport("plugin.so", EntryPoint = "PLUGINRead", CallingConvention = CallingConvention.Cdecl)]//dllName
        private static extern bool PluginRead();

        public static DebugCallback debugCallback;//It is important that the callback is a global variable (so as not to be deleted by GB)

        //the callback method will be noticed if new RTP packet is received (for some session media)
        public delegate void DebugCallback(ulong sessionId);

        public static bool InsertSSRCValue(long sesId, uint val, bool test=false)
        {
            // When unsupported, the plugin is not called at all.
            if (!SSRCSupport)
                return false;

            bool csrc = false;
            TryCatchMethod.ActionTryCatch(() => {
                // CSRC mode in the plugin is set from the current TLS state before every insert.
                csrc = EnableCSRC(RedundancyConnection.TLSState);            
            } );

            bool res = false;
            TryCatchMethod.ActionTryCatch(()=>{
                res = InsertVal((ulong)sesId, val);
            }); 
            // Reads the value back after a successful insert; a mismatch turns the result false.
            // If the insert failed or threw, res stays false and no read happens.
            TryCatchMethod.ActionTryCatch(()=>{
                if (res)
                {
                    uint s = GetSSRCValue(sesId);
                    if (s != val)
                        res = false;
                    Console.WriteLine("SSRC write={0},  SSRC read={1}", val, s);
                }            
            });
            
            return res;
        }


        public static bool ClearSSRC()
        {
            if (!SSRCSupport)
                return false;

            bool res = false;
            TryCatchMethod.ActionTryCatch(()=>{
                res = Clear();
            });       

            return res;
        }

        /// <summary>
        /// Debug method (called from the native code)
        /// Raises the ReceiveRTP event 
        /// if a new RTP packet is received for our session. 
        /// </summary>
        /// <param name="sessionId">Session ID</param>
        public static void DebugMethod(ulong sessionId)
        {
           // Session ids are cast between long and ulong both ways, so the bits are kept but
           // values above long.MaxValue arrive negative.
           EventManager.ReceiveRTP?.Invoke((long)sessionId);                  
        }


        public static uint GetSSRCValue(long sesId)
        {
            // Returns 0 if the native call throws, which the insert check treats as a mismatch
            // unless 0 was written.
            uint res = 0;
            TryCatchMethod.ActionTryCatch(()=>{
                res = GetVal((ulong)sesId);
            });          

            return res;
        }

        static readonly System.Random _rdm = new System.Random();
        private static string PinGenerator(int digits)
        {
            if (digits <= 1)
                return "";
           
            int lo = (int)Math.Pow(10, digits - 1);
            int hi = (int)Math.Pow(10, digits) - 1;
            // Next excludes the upper bound, so for 9 digits the result lies in
            // 100000000..999999998, which always fits in a uint.
            var num = _rdm.Next(lo, hi);
           
            return num.ToString();
        }
       public static uint RandomSSRC
        {
            get { return Convert.ToUInt32(  PinGenerator(9) ); }
        }

        static bool _SSRCSupport = false;//поддерживается, заранее не известно
        public static bool SSRCSupport
        {
            get 
            {               
                // Support needs a successful startup check, and also protocol version 32 or higher
                // whenever TLS is on; without TLS any version qualifies.
                return _SSRCSupport && (AppData.CurrentProtocolVersion >= 32 || !RedundancyConnection.TLSState);                    
            }
            set
            {
                _SSRCSupport = value;
            }
        }
        


        public static void Test()
        {           
            try 
            {
                // The result of clearing the plugin becomes the first support flag; the write/read
                // check below must also pass.
                SSRCSupport = Clear();

                uint valInt = GetValInt(111111);
                Console.WriteLine("GetValInt=" + valInt);

                string javaArch = Java.Lang.JavaSystem.GetProperty("os.arch"); // x86
                string[] archs = Build.SupportedAbis;// имя папки! "arm64-v8a", "x86","x86_64"


                if (SSRCSupport)
                {
                    //добавим тестовый client в плагин и проверим чтение string arr =>  string val
                    SSRCSupport = InsertSSRCValue(111111, RandomSSRC, true);
                }

                if (SSRCSupport)
                {
                    //debug Native
                    EnableDebug(false);
                }

                // чтение в плагине
                bool read = PluginRead();
                Console.WriteLine("PluginRead=" + read);


                // The native callback is registered only once support is confirmed.
                if (!SSRCSupport)
                    return;

                debugCallback = new DebugCallback(DebugMethod);

                InitReceiveRTPCallback(debugCallback);
            }
            catch (Exception e)
            {
                var s = e.Message;
                // Any exception during the check turns support off for the session.
                SSRCSupport = false;
            }

            Console.WriteLine("Test plugin SSRCSupport=" + SSRCSupport);

        }

       


    }
}
