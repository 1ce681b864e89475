/*
 * Builds and reads NMEA-style comma-separated sentences. It formats a beacon reading or a
 * GeoPosition as a "$"-prefixed sentence that ends in an XOR checksum, and it extracts latitude,
 * longitude and a reliability flag from $GPRMC, $GPGLL and $GPGGA text. Reading starts in GetGPS
 * or GetReliableLocation, which choose a per-sentence reader from the text before the first comma;
 * each reader splits fields with ParseToList and converts ddmm.mmmm values with ParseToDegrees.
 * Writing goes the other way, through ParseToDMs and GetChecksum. Every method except CreateBeacon
 * catches exceptions and returns an empty string, zero, false, an empty list or a default TypeGps
 * instead.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Collections.Generic;
using GeoLib.DataBase;

using PCLDataExchange.DataContracts.Notifications;

public class LocationConvertor {

    /// <summary>
    /// The checksum is taken before "$" is prepended, so it covers only the text between "$" and
    /// "*".
    /// </summary>
    public static string CreateBeacon(BeaconType beacon)
    {
        string sentence = "BEACON" + ",";

        sentence += beacon.UUID + ",";
        sentence += beacon.Major + ",";
        sentence += beacon.Minor + ",";
        sentence += beacon.DataUtc.ToString("ddMMyy") + ",";
        sentence += beacon.DataUtc.ToString("HHmmss.ff") + ",";
        sentence += beacon.TimeStamp.ToString() + ",";
        // Maps RSSI so that -127 gives 0 and 0 gives 255; for example, -60 gives (67/127)*255 ≈
        // 134.5, truncated to 134. Only the upper bound is clamped.
        int f = (int)((( 127 + beacon.RSSI) / 127f) * 255);
        if (f > 255) {
            f = 255;
        }

        sentence += f.ToString() + ",";

        // TX uses the same mapping and the same cap at 255 as RSSI.
        int t = (int)(((127 + beacon.TX) / 127f) * 255);
        if (t > 255) {
            t = 255;
        }

        sentence += t.ToString();

        sentence = sentence + GetChecksum(sentence);

        sentence = "$" + sentence;

        return sentence;
    }

    /// <summary>
    /// Despite its name, this builds a GPRMC sentence. The status is always "A", the course field
    /// is left empty and the speed is written as an absolute value with one decimal.
    /// </summary>
    public static string ParseGPRMC(GeoPosition p)
    {
        try {
            double speed = Math.Abs(p.Speed);

            var _GPRMC = "GPRMC" + ",";

            _GPRMC += p.Timestamp.ToString("HHmmss.fff") + ",";

            _GPRMC += "A" + ",";

            _GPRMC += ParseToDMs(p.Latitude);
            _GPRMC += ",";
            // ParseToDMs drops the sign, so the hemisphere letter carries it; exactly 0 is written
            // as "S" here and as "W" for longitude.
            _GPRMC += p.Latitude > 0 ? "N" : "S";
            _GPRMC += ",";
            _GPRMC += ParseToDMs(p.Longitude, true);
            _GPRMC += ",";
            _GPRMC += p.Longitude > 0 ? "E" : "W";
            _GPRMC += "," + speed.ToString("0.0") + ",";

            _GPRMC += ",";
            _GPRMC += p.Timestamp.ToString("ddMMyy");
            // Leaves the trailing fields empty before the checksum is appended.
            _GPRMC += ",,,";

            _GPRMC += GetChecksum(_GPRMC);
            _GPRMC = "$" + _GPRMC;
            return _GPRMC;
        } catch {
            return "";
        }
    }


    /// <summary>
    /// A dot at index 5 means three degree digits (dddmm.mmm, longitude); any other position,
    /// including no dot, means two. For example, "4807.038" gives 48 and 7.038, so the result is 48
    /// + 7.038/60 ≈ 48.1173. Bad input returns 0.
    /// </summary>
    public static float ParseToDegrees(string dms)
    {
        try {
            var pos = dms.IndexOf(".");

            float grades = 0.0f;
            float minutes = 0.0f;
            if (pos == 5) {
                grades = float.Parse(dms.Substring(0, 3), NumberFormatInfo.InvariantInfo);
                minutes = float.Parse(dms.Substring(3, dms.Length - 3), NumberFormatInfo.InvariantInfo);
            } else {
                grades = float.Parse(dms.Substring(0, 2), NumberFormatInfo.InvariantInfo);
                minutes = float.Parse(dms.Substring(2, dms.Length - 2), NumberFormatInfo.InvariantInfo);
            }

            // This equals grades + minutes/60, worked out in seconds.
            float s4 = (float)grades * 3600 + minutes * 60;
            var decimal_degrees = (s4) / 3600;

            return (float)decimal_degrees;
        } catch {
            return 0.0f;
        }
    }

    /// <summary>
    /// This is the inverse of ParseToDegrees, and the sign is discarded. For example, 48.1173 gives
    /// 48 degrees and 7.038 minutes, so the output is "4807.03800". Longitudes are padded to three
    /// degree digits so that the dot lands at index 5 when the value is parsed back.
    /// </summary>
    public static string ParseToDMs(double decimal_degrees, bool longitude = false)
    {
        try {
            var sec = Math.Abs(decimal_degrees * 3600);
            int degrees = (int)(sec / 3600);
            double minutes = (Math.Abs((sec % 3600)) / 60);

            string ret = "";
            if (longitude) {
                ret += degrees.ToString("000", CultureInfo.InvariantCulture);
            } else {
                ret += degrees.ToString("00", CultureInfo.InvariantCulture);
            }
            ret += minutes.ToString("00.00000", CultureInfo.InvariantCulture);
            return ret;
        } catch {
            return "";
        }
    }

    /// <summary>
    /// Requires at least 8 fields, then joins the fields at indices 2 and 3 with "."; fields
    /// "a,b,c,d,…" give "c.d". An empty string is returned if either field is empty.
    /// </summary>
    public static string GetBeaconID(string beaconStr)
    {
        try {
            if (String.IsNullOrEmpty(beaconStr)) {
                return String.Empty;
            }
            string UUID = "";
            string major = "";

            List<string> list = ParseToList(beaconStr);
            if (list.Count < 8) {
                return String.Empty;
            }

            UUID = list[2];
            major = list[3];
            if (String.IsNullOrEmpty(UUID) || String.IsNullOrEmpty(major)) {
                return String.Empty;
            }
            return UUID + "." + major;
        } catch {
            return "";
        }
    }

    /// <summary>
    /// Holds coordinates in decimal degrees, negative for south or west; they stay 0 when a field
    /// could not be parsed.
    /// </summary>
    public class TypeGps
    {
        public float Latitude = 0.0f;
        public float Longitude = 0.0f;
    }

    /// <summary>
    /// Field layout: 2 is the status, 3 and 4 are the latitude and its hemisphere, 5 and 6 are the
    /// longitude and its hemisphere. Each coordinate has its own try, so one bad field leaves only
    /// that value at 0. With fewer than 12 fields, reliable keeps the caller's value.
    /// </summary>
    public static TypeGps GetGpsByGPRMC(string location, ref bool reliable)
    {
        TypeGps ret = new TypeGps();
        try {

            var valueList = ParseToList(location);
            if (valueList.Count >= 12) {
                try {
                    var ns = valueList[4].ToUpper().Trim();
                    int coef = 1;
                    // Any letter other than N, including an empty field, makes the latitude
                    // negative.
                    if (ns != "N") {
                        coef = -1;
                    }
                    ret.Latitude = coef * ParseToDegrees(valueList[3]);
                } catch {

                }
                try {
                    var ew = valueList[6].ToUpper().Trim();
                    int coef = 1;
                    if (ew != "E") {
                        coef = -1;
                    }
                    ret.Longitude = coef * ParseToDegrees(valueList[5]);
                } catch {

                }
                // Only a status of "A" (in any case) counts as reliable.
                reliable = valueList[2].ToLower() == "a";

            }
        } catch {

        }
        return ret;
    }

    /// <summary>
    /// GLL puts the latitude at 1 and 2, the longitude at 3 and 4, and the status at 6; the status
    /// field is compared in full with "a".
    /// </summary>
    public static TypeGps GetGpsByGPGLL(string location, ref bool reliable)
    {
        TypeGps ret = new TypeGps();
        try {
            var valueList = ParseToList(location);
            if (valueList.Count >= 7) {
                reliable = valueList[6].ToLower() == "a";
                try {
                    var ns = valueList[2].ToUpper().Trim();
                    int coef = 1;
                    if (ns != "N") {
                        coef = -1;
                    }
                    ret.Latitude = coef * ParseToDegrees(valueList[1]);
                } catch {

                }
                try {
                    var ew = valueList[4].ToUpper().Trim();
                    int coef = 1;
                    if (ew != "E") {
                        coef = -1;
                    }
                    ret.Longitude = coef * ParseToDegrees(valueList[3]);
                } catch {

                }
            }
        } catch {

        }
        return ret;
    }

    /// <summary>
    /// GGA puts the latitude at 2 and 3 and the longitude at 4 and 5, and it needs at least 15
    /// fields.
    /// </summary>
    public static TypeGps GetGpsByGPGGA(string location, ref bool reliable)
    {
        TypeGps ret = new TypeGps();
        try {
            var valueList = ParseToList(location);
            if (valueList.Count >= 15) {
                // The fix-quality field at index 6 must be 1 or higher for reliable to be true;
                // zero means no fix.
                int quality;
                reliable = int.TryParse(valueList[6].Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out quality) && quality >= 1;
                try {
                    var ns = valueList[3].ToUpper().Trim();
                    int coef = 1;
                    if (ns != "N") {
                        coef = -1;
                    }
                    ret.Latitude = coef * ParseToDegrees(valueList[2]);
                } catch {

                }
                try {
                    var ew = valueList[5].ToUpper().Trim();
                    int coef = 1;
                    if (ew != "E") {
                        coef = -1;
                    }
                    ret.Longitude = coef * ParseToDegrees(valueList[4]);
                } catch {

                }
            }
        } catch {

        }
        return ret;
    }

    /// <summary>
    /// Splits on every comma and keeps empty fields, so n commas give n+1 items: "a,,b" becomes
    /// ["a","","b"]. A null input throws inside the try and returns an empty list.
    /// </summary>
    public static List<string> ParseToList(string valueParse)
    {
        var ret = new List<string>();
        try {
            while (true) {
                var position = valueParse.IndexOf(",");
                if (position == -1) {
                    break;
                }
                string value = "";
                value = valueParse.Substring(0, position);
                ret.Add(value);
                // When the comma is the last character, the remainder becomes "", so the final Add
                // still records a trailing empty field.
                if (valueParse.Length - (position + 1) > 0) {
                    valueParse = valueParse.Substring(position + 1, valueParse.Length - (position + 1));
                } else {
                    valueParse = "";
                }
            }
            // Adds the text after the last comma; for input with no comma, this is the whole input
            // as a single item.
            ret.Add(valueParse);

        } catch {

        }

        return ret;
    }

    /// <summary>
    /// Dispatches on the trimmed first field and discards the reliability flag. Unknown types,
    /// input without a comma, or null input give (0, 0).
    /// </summary>
    public static TypeGps GetGPS(string location)
    {
        TypeGps ret = new TypeGps();
        try {
            var pos = location.IndexOf(",");
            bool reliable = false;
            if (pos != -1) {
                var sensence = location.Substring(0, pos).Trim();
                switch (sensence) {
                    case "$GPRMC":
                        ret = GetGpsByGPRMC(location, ref reliable);
                        break;
                    case "$GPGLL":
                        ret = GetGpsByGPGLL(location, ref reliable);
                        break;
                    case "$GPGGA":
                        ret = GetGpsByGPGGA(location, ref reliable);
                        break;
                    default:
                        break;
                }
            }
        } catch {

        }
        return ret;
    }


    /// <summary>
    /// Runs the same readers only for their flag; ret stays false unless a reader sets it.
    /// </summary>
    public static bool GetReliableLocation(string location)
    {
        bool ret = false;
        try {
            if (String.IsNullOrEmpty(location)) {
                return ret;
            }
            var pos = location.IndexOf(",");
            if (pos != -1) {
                var sensence = location.Substring(0, pos).Trim();
                switch (sensence) {
                    case "$GPRMC":
                        GetGpsByGPRMC(location, ref ret);
                        break;
                    case "$GPGLL":
                        GetGpsByGPGLL(location, ref ret);
                        break;
                    case "$GPGGA":
                        GetGpsByGPGGA(location, ref ret);
                        break;
                    default:
                        break;
                }
            }
        } catch {

        }
        return ret;
    }

    /// <summary>
    /// XORs every character code and formats the result as "*" followed by at least two uppercase
    /// hex digits; for example, "AB" gives 0x41 ^ 0x42, which is "*03". Callers pass the text
    /// without "$".
    /// </summary>
    public static string GetChecksum(string sentence)
    {
        try {
            int checkSum = 0;
            for (int i = 0; i < sentence.Length; i++) {
                // Characters above 0x7FFF make Convert.ToInt16 throw an OverflowException, and the
                // method then returns "".
                checkSum ^= Convert.ToInt16(sentence[i]);
            }
            return String.Format("*{0:X2}", checkSum);
        } catch {
            return "";
        }
    }
}
