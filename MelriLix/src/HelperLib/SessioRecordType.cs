/*
 * Plain data holder pairing a 64-bit session ID with a speaker string.
 */
using System;

namespace HelperLib
{
    public class SessioRecordType
    {
        public Int64 SessionID;
        public String Speaker;

        public SessioRecordType()
        {
        }
    }

}
