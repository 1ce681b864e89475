/*
 * Builds comma-separated NMEA-style sentences for beacons, TRBOGPS fixes, errors and GPRMC
 * positions. Each sentence is given a "*XX" XOR checksum over its body and then a leading "$". In
 * the other direction, it splits $GPRMC, $GPGLL and $GPGGA sentences with ParseToList and reads
 * latitude, longitude and a reliability flag from fixed field positions. ParseToDMs and
 * ParseToDegrees convert between decimal degrees and the degrees-and-minutes text those sentences
 * carry.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Net.Http;

public class LocationConvertor
{
    /// <summary>
    /// Holds decimal degrees; both fields stay 0 when a sentence cannot be parsed, and a negative
    /// value means south or west.
    /// </summary>
    public class TypeGps
    {
        public float Latitude;
        public float Longitude;
    }

    /// <summary>
    /// The result has nine fields (BEACON, UUID, major, minor, date, time, timestamp, RSSI, TX),
    /// which is what GetBeaconID's minimum of eight fields accepts.
    /// </summary>
    public static string CreateBeacon(BeaconType beacon)
    {
        string res = "BEACON,";

        res += beacon.UUID + ",";
        res += beacon.Major + ",";
        res += beacon.Minor + ",";

        res += beacon.DataUtc.ToString("ddMMyy") + ",";

        var lastTime = beacon.DataUtc.ToString("HHmmss.ff");
        res += lastTime + ",";
        res += beacon.TimeStamp.ToString() + ",";

        // Maps signal strength onto 0..255 from -127: an RSSI of -60 gives 67 / 127 * 255 = 134.5,
        // truncated to 134. Only the upper bound is clamped here.
        int RSSI = (int)((127 + beacon.RSSI) / 127f * 255f);
        if (RSSI > 255)
        {
            RSSI = 255;
        }

        res += RSSI.ToString() + ",";

        int TX = (int)((127 + beacon.TX) / 127f * 255f);
        if (TX > 255)
        {
            TX = 255;
        }

        res += TX.ToString();

        // The checksum is computed before "$" is added, so it covers only the body, as NMEA
        // requires.
        res += GetChecksum(res);
        res = "$" + res;
        return res;
    }

    /// <summary>
    /// Fields the position lacks are left empty but keep their commas, so every field stays at a
    /// fixed index whatever is known. Any exception yields an empty string.
    /// </summary>
    public static string ParseTRBOGPS(GeoPosition p, bool newValue = true)
    {
        try
        {
            string res = "TRBOGPS,";

            res += (newValue ? "1" : "0");

            res += ",";
            res += $"{p.Timestamp.ToString("yyyyMMdd")}";
            res += ",";
            res += $"{p.Timestamp.ToString("HHmmss")}";
            res += ",";

            res += p.Latitude.ToString("0.000000", CultureInfo.InvariantCulture);
            res += ",";

            res += p.Longitude.ToString("0.000000", CultureInfo.InvariantCulture);
            res += ",";

            // The horizontal accuracy, altitude and vertical accuracy fields are written only when
            // they have a value.
            if (p.AccuracyHor != null)
            {
                res += ((double)p.AccuracyHor).ToString("0.0", CultureInfo.InvariantCulture);
            }

            res += ",";



            if (p.Altitude != null)
            {
                res += p.Altitude.Value.ToString();
            }

            res += ",";
            if (p.AccuracyVert != null)
            {
                res += ((double)p.AccuracyVert).ToString("0.0", CultureInfo.InvariantCulture);
            }

            res += ",";

            // Negative direction, speed or satellite counts mark unknown values and leave their
            // fields empty.
            if (p.Direction >= 0)
            {
                res += p.Direction.ToString();
            }

            // The second comma leaves an empty field between direction and speed.
            res += ",";
            res += ",";
            if (p.Speed >= 0)
            {
                res += p.Speed.ToString("0.0", CultureInfo.InvariantCulture);
            }

            res += ",";
            if (p.AccuracySpeed != null)
            {
                res += ((double)p.AccuracySpeed).ToString("0.0", CultureInfo.InvariantCulture);
            }
            // These commas leave three empty fields before the satellite count.
            res += ",";
            res += ",";
            res += ",";

            if (p.Satellites >= 0)
            {
                res += p.Satellites.ToString();
            }

            res += GetChecksum(res);
            res = "$" + res;

            return res;
        }
        catch (Exception ex)
        {
            return "";
        }
    }

    public static string ParseError(string code, string error)
    {
        try
        {
            string res = "ERROR,";
            res += code;
            res += ",";
            res += error;
            res += GetChecksum(res);
            res = "$" + res;

            return res;
        }
        catch (Exception ex)
        {
            return "";
        }
    }

    public static string ParseGPRMC(GeoPosition p, bool newValue = true)
    {
        try
        {
            double speed = Math.Abs(p.Speed);

            // Converts metres per second to knots, so 10 m/s becomes 19.4. The absolute value
            // above drops any sign.
            speed /= 0.514444;
            string res = "GPRMC," + p.Timestamp.ToString("HHmmss.fff") + ",";
            res += newValue ? "A" : "V";
            res += ",";
            res += ParseToDMs(p.Latitude);
            res += ",";

            // Exactly 0 counts as south, and 0 longitude as west; the coordinate digits themselves
            // carry no sign.
            res += (p.Latitude > 0 ? "N" : "S");
            res += ",";
            res += ParseToDMs(p.Longitude, true);
            res += ",";
            res += (p.Longitude > 0 ? "E" : "W");
            res += "," + speed.ToString("0.0", CultureInfo.InvariantCulture) + ",";
            // The empty field between speed and date is the course.
            res += ",";
            res += p.Timestamp.ToString("ddMMyy");
            // The three trailing empty fields mean the sentence splits into 13 fields, enough for
            // GetGpsByGPRMC's minimum of 12.
            res += ",,,";
            res += GetChecksum(res);
            res = "$" + res;

            return res;
        }
        catch
        {
            return "";
        }
    }

    public static float ParseToDegrees(string dms)
    {
        try
        {
            int index = dms.IndexOf(".");
            float deg = 0, minute = 0;
            // A point at index 5 means three degree digits (dddmm.mmmm, longitude); any other
            // position is read as two (ddmm.mmmm). For example, "03737.10538" gives 37 degrees and
            // 37.10538 minutes.
            if (index == 5)
            {
                deg = float.Parse(dms.Substring(0, 3), NumberFormatInfo.InvariantInfo);
                minute = float.Parse(dms.Substring(3, dms.Length - 3), NumberFormatInfo.InvariantInfo);
            }
            else
            {
                deg = float.Parse(dms.Substring(0, 2), NumberFormatInfo.InvariantInfo);
                minute = float.Parse(dms.Substring(2, dms.Length - 2), NumberFormatInfo.InvariantInfo);
            }

            // Equals deg + minute / 60, so 37 + 37.10538 / 60 = 37.618423. Any parse failure
            // returns 0 instead.
            return (deg * 3600 + minute * 60) / 3600;
        }
        catch
        {
            return 0;
        }
    }

    public static string ParseToDMs(double decimal_degrees, bool longitude = false)
    {
        try
        {
            // Works on the absolute value, because the hemisphere letter carries the sign.
            var totalSeconds = Math.Abs(decimal_degrees * 3600);
            int degree = (int)(totalSeconds / 3600);
            double minutes = Math.Abs(totalSeconds % 3600) / 60;
            string dms = "";
            if (longitude)
            {
                dms += degree.ToString("000", CultureInfo.InvariantCulture);
            }
            else
            {
                dms += degree.ToString("00", CultureInfo.InvariantCulture);
            }

            // Appends minutes with two integer digits. For example, 55.751244 gives 55 degrees and
            // 45.07464 minutes, so "5545.07464"; longitude 37.618423 gives "03737.10538".
            dms += minutes.ToString("00.00000", CultureInfo.InvariantCulture);
            return dms;
        }
        catch
        {
            return "";
        }
    }

    /// <summary>
    ///  return beacon ID
    /// </summary>
    /// <param name="beaconStr"></param>
    /// <returns></returns>
    public static string GetBeaconID(string beaconStr)
    {
        try
        {
            if (string.IsNullOrEmpty(beaconStr))
                return (string.Empty);

            string res = string.Empty;
            string major = "", minor = "";

            var parseValues = ParseToList(beaconStr);
            // Major and minor sit at indexes 2 and 3 whether or not field 0 has a "$". For
            // example, major 100 and minor 7 give "100.7".
            if (parseValues.Count >= 8)
            {
                major = parseValues[2];
                minor = parseValues[3];
            }
            else
            {
                return string.Empty;
            }
            //"BEACON,18EE01A105AA,46261,11296,161119,33548.97,6986844,109,228*22";

            if (string.IsNullOrEmpty(major) || string.IsNullOrEmpty(minor))
                return (string.Empty);

            return $"{major}.{minor}";
        }
        catch
        {
            return "";
        }
    }

    public static TypeGps GetGpsByGPRMC(string location, ref bool reliable)
    {
        TypeGps res = new TypeGps();
        try
        {
            var parseValues = ParseToList(location);

            // Fields: 1 time, 2 status, 3 latitude, 4 N/S, 5 longitude, 6 E/W. When there are
            // fewer than 12 fields, reliable keeps the caller's value and both coordinates stay 0.
            if (parseValues.Count >= 12)
            {
                try
                {
                    // Any letter other than N, including an empty field, makes the latitude
                    // negative.
                    var latPos = parseValues[4].ToUpper().Trim();
                    var latTemp = 1;
                    if (latPos != "N")
                    {
                        latTemp = -1;
                    }

                    // Each coordinate has its own try, so a bad latitude still lets the longitude
                    // be read.
                    res.Latitude = latTemp * ParseToDegrees(parseValues[3]);
                }
                catch
                {
                }

                try
                {
                    var longPos = parseValues[6].ToUpper().Trim();
                    var longTemp = 1;
                    if (longPos != "E")
                    {
                        longTemp = -1;
                    }

                    res.Longitude = longTemp * ParseToDegrees(parseValues[5]);
                }
                catch
                {
                }

                // Status "A" (in either case) marks a valid fix; anything else sets reliable to
                // false.
                reliable = parseValues[2].ToLowerInvariant() == "a";
            }
        }
        catch (Exception ex)
        {
        }
        return (res);
    }

    public static TypeGps GetGpsByGPGLL(string location, ref bool reliable)
    {
        TypeGps res = new TypeGps();
        try
        {
            var parseValues = ParseToList(location);

            if (parseValues.Count >= 7)
            {
                // Fields: 1 latitude, 2 N/S, 3 longitude, 4 E/W, 5 time, 6 status. Only an exact
                // "A" in field 6 counts as reliable.
                reliable = parseValues[6].ToLowerInvariant() == "a";
                //"#GPGLL,3434.5479338,N,06957.2569925,W,033654,A,A"

                try
                {
                    var latPos = parseValues[2].ToUpper().Trim();
                    var latTemp = 1;
                    if (latPos != "N")
                    {
                        latTemp = -1;
                    }

                    res.Latitude = latTemp * ParseToDegrees(parseValues[1]);
                }
                catch
                {
                }

                try
                {
                    var longPos = parseValues[4].ToUpper().Trim();
                    var longTemp = 1;
                    if (longPos != "E")
                    {
                        longTemp = -1;
                    }

                    res.Longitude = longTemp * ParseToDegrees(parseValues[3]);
                }
                catch
                {
                }
            }
        }
        catch (Exception ex)
        {
        }
        return (res);
    }

    public static TypeGps GetGpsByGPGGA(string location, ref bool reliable)
    {
        TypeGps res = new TypeGps();
        try
        {
            var parseValues = ParseToList(location);

            if (parseValues.Count >= 15)
            {
                // Field 6 is the fix quality; any value other than "0" counts as a fix. The
                // sentence must have at least 15 fields.
                reliable = parseValues[6].ToLowerInvariant() != "0";

                try
                {
                    var latPos = parseValues[3].ToUpper().Trim();
                    var latTemp = 1;
                    if (latPos != "N")
                    {
                        latTemp = -1;
                    }

                    res.Latitude = latTemp * ParseToDegrees(parseValues[2]);
                }
                catch
                {
                }

                try
                {
                    var longPos = parseValues[5].ToUpper().Trim();
                    var longTemp = 1;
                    if (longPos != "E")
                    {
                        longTemp = -1;
                    }

                    res.Longitude = longTemp * ParseToDegrees(parseValues[4]);
                }
                catch
                {
                }
            }
        }
        catch (Exception ex)
        {
        }
        return (res);
    }

    /// <summary>
    /// Splits on every comma and keeps empty fields, so n commas give n + 1 items: "a,,b" gives a,
    /// empty, b. A null input gives an empty list.
    /// </summary>
    public static List<string> ParseToList(string valueParse)
    {
        List<string> list = new List<string>();
        try
        {
            while (true)
            {
                int t = valueParse.IndexOf(",");
                if (t == -1)
                {
                    break;
                }
                string value = "";

                value = valueParse.Substring(0, t);
                list.Add(value);
                // After a trailing comma the remainder is empty, so a final empty item is added.
                if ((valueParse.Length - (t + 1)) > 0)
                {
                    valueParse = valueParse.Substring(t + 1, valueParse.Length - (t + 1));
                }
                else
                {
                    valueParse = "";
                }
            }
            // Adds the text after the last comma, or the whole input when it has no comma.
            list.Add(valueParse);
        }
        catch (Exception ex)
        {
        }
        return (list);
    }

    public static TypeGps GetGPS(string location)
    {
        TypeGps res = new TypeGps();
        try
        {
            int t = location.IndexOf(",");
            bool reliable = false;
            if (t != -1)
            {
                var type = location.Substring(0, t).Trim();
                // Picks the parser from the text before the first comma. An unknown type, a null
                // input, or no comma at all returns zero coordinates, and the reliability flag is
                // discarded.
                switch (type)
                {
                    case "$GPRMC":
                        res = GetGpsByGPRMC(location, ref reliable);
                        break;
                    case "$GPGLL":
                        res = GetGpsByGPGLL(location, ref reliable);
                        break;
                    case "$GPGGA":
                        res = GetGpsByGPGGA(location, ref reliable);
                        break;
                }
            }
        }
        catch (Exception ex)
        {
        }
        return (res);
    }

    /// <summary>
    /// Uses the same dispatch as GetGPS but keeps only the flag, which is false for unknown types
    /// or when there are too few fields.
    /// </summary>
    public static bool GetReliableLocation(string location)
    {
        bool reliable = false;
        try
        {
            if (string.IsNullOrEmpty(location))
            {
                return (reliable);
            }
            int t = location.IndexOf(",");
            if (t != -1)
            {
                var type = location.Substring(0, t).Trim();
                switch (type)
                {
                    case "$GPRMC":
                        GetGpsByGPRMC(location, ref reliable);
                        break;
                    case "$GPGLL":
                        GetGpsByGPGLL(location, ref reliable);
                        break;
                    case "$GPGGA":
                        GetGpsByGPGGA(location, ref reliable);
                        break;
                }
            }
        }
        catch (Exception ex)
        {
        }
        return (reliable);
    }

    public static string GetChecksum(string sentence)
    {
        try
        {
            int val = 0;

            for (int i = 0; i < sentence.Length; i++)
            {
                // XORs every character code. A character above 32767 makes Convert.ToInt16 throw,
                // which yields an empty string.
                val = val ^ Convert.ToInt16(sentence[i]);
            }
            // Formats the result as two uppercase hex digits after "*".
            return $"*{val:X2}";
        }
        catch
        {
            return "";
        }
    }
}
