/*
 * Turns the phone's cellular signal into a five-level rating tagged with a network generation.
 * GetSignal reads the first GSM or LTE cell's dBm from the telephony service. GetGsmType
 * classifies the current network type, and SetSignal picks the thresholds for that generation and
 * raises EventManager.GsmSignal. Each public step runs inside TryCatchMethod.ActionTryCatch, so
 * exceptions do not leave these methods.
 */
using System;
using Android.Content;
using Android.Telephony;
using Android.Net;
using Java.Util;

namespace AndroidBase
{
    public class MyPhoneStateListener : PhoneStateListener
    {
        /// <summary>
        /// Groups network types by generation. CDMA and 1xRTT count as 2G with GPRS, EDGE and GSM,
        /// while EVDO and eHRPD count as 3G with the UMTS/HSPA family. Any type not listed, such as
        /// an unknown type, falls to ERROR.
        /// </summary>
        public static GsmType GetGsmType(NetworkType networkType)
        {
            switch (networkType)
            {
                case NetworkType.Gprs:
                case NetworkType.Edge:
                case NetworkType.Gsm:
                case NetworkType.Cdma:
                case NetworkType.OneXrtt:
                    return GsmType.GSM_2G;
                case NetworkType.Umts:
                case NetworkType.Hsdpa:
                case NetworkType.Hspa:
                case NetworkType.Hsupa:
                case NetworkType.Hspap:
                case NetworkType.TdScdma:
                case NetworkType.Ehrpd:
                case NetworkType.Evdo0:
                case NetworkType.EvdoA:
                case NetworkType.EvdoB:
                    return GsmType.GSM_3G;
                case NetworkType.Lte:
                    return GsmType.GSM_4G;
                case NetworkType.Nr:
                    return GsmType.GSM_5G;
                // SetSignal treats ERROR like 2G and 3G, so these types are rated with the non-4G
                // thresholds.
                default:
                    return GsmType.ERROR;
            }
        }

        /// <summary>
        /// Reads the first GSM or LTE cell's dBm and rates it against the current network type; any
        /// failure is handled by ActionTryCatch.
        /// </summary>
        public static void GetSignal(Context context)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                var telephionyManage = (TelephonyManager)context.GetSystemService(Context.TelephonyService);

                var celllist = telephionyManage.AllCellInfo;
                // Default when no GSM or LTE cell is found, which lands in the lowest band and rates
                // NONE.
                int asu = -110;
                foreach (var item in telephionyManage.AllCellInfo)
                {
                    // A cell whose read throws is skipped, and the loop continues with asu
                    // unchanged.
                    try
                    {
                        // Exact type match, so subclasses of CellInfoGsm are not picked up; only
                        // the first GSM or LTE cell counts.
                        if (item.GetType() == typeof(CellInfoGsm))
                        {
                            var cg = ((CellInfoGsm)item);
                            // The as-cast yields null if the strength object is not
                            // CellSignalStrengthGsm. The Dbm access then throws, and the catch
                            // below moves on to the next cell.
                            asu = (cg.CellSignalStrength as CellSignalStrengthGsm).Dbm;
                            break;
                        }
                        else if (item.GetType() == typeof(CellInfoLte))
                        {
                            asu = ((CellInfoLte)item).CellSignalStrength.Dbm;
                            break;
                        }
                    }
                    catch (Exception ex)
                    {
                    }
                }

                // The thresholds follow the phone's current network type, not the kind of cell
                // that supplied the dBm. For example, an LTE reading taken while the network type
                // is UMTS is rated with the non-4G bands.
                var gsmType = GetGsmType(telephionyManage.NetworkType);
                SetSignal(asu, gsmType);
            });
        }

        static void SetSignal(int asu, GsmType gsmType)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                SignalType signalType = SignalType.NONE;
                // The 4G cut-offs are 10 to 15 dB higher than the others. Only the NONE bound is
                // inclusive. For example, -90 dBm rates WEAK on 4G (-90 < -85) but good on 3G (-90
                // is not below -100, but is below -85).
                if (gsmType == GsmType.GSM_4G)
                {
                    if (asu <= -95)
                        signalType = SignalType.NONE;
                    else if (asu < -85)
                        signalType = SignalType.WEAK;
                    else if (asu < -75)
                        signalType = SignalType.good;
                    else if (asu < -65)
                        signalType = SignalType.great;
                    else
                        signalType = SignalType.Excellent;
                }
                else
                {
                    if (asu <= -110)
                        signalType = SignalType.NONE;
                    else if (asu < -100)
                        signalType = SignalType.WEAK;
                    else if (asu < -85)
                        signalType = SignalType.good;
                    else if (asu < -70)
                        signalType = SignalType.great;
                    else
                        signalType = SignalType.Excellent;
                }

                // Handlers receive both the rating and the generation. Nothing is raised when no
                // handler is attached.
                EventManager.GsmSignal?.Invoke(signalType, gsmType);
            });
        }

        public override void OnSignalStrengthsChanged(SignalStrength signalStrength)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                base.OnSignalStrengthsChanged(signalStrength);

                _ = signalStrength.Level;
                _ = signalStrength.GsmSignalStrength;
            });
        }
    }
}
