/*
 * Holds the Bluetooth LE identifiers and small byte payloads the program compares against or
 * writes: service, characteristic and descriptor UUIDs grouped by device family, plus one- to
 * five-byte values. Every member is a public static field, initialised once when the class is
 * first used, and the UUIDs are parsed from text by Java's UUID.FromString. UUIDs of the form
 * 0000xxxx-0000-1000-8000-00805F9B34FB are 16-bit Bluetooth identifiers expanded with the standard
 * base UUID. Only CHAR_BATTERY_LEVEL is readonly, so any other field can be reassigned by any
 * code.
 */
using Android.Bluetooth;
using Java.Util;

namespace AndroidBase
{
    public class Constants
    {
        /// <summary>
        /// This descriptor UUID pairs with the enable and disable arrays below, which differ only
        /// in their first byte (0x01 against 0x00).
        /// </summary>
        public static UUID DEFAULT_DESCRIPTOR =  UUID.FromString("00002902-0000-1000-8000-00805f9b34fb");
        /// <summary>
        /// The byte arrays here and below are single shared instances, so a caller that changes an
        /// element changes it for every later user.
        /// </summary>
        public static byte[] ENABLE_NOTIFICATION_VALUE = { 0x01, 0x00 };
        public static byte[] DISABLE_NOTIFICATION_VALUE = { 0x00, 0x00 };
        /// <summary>
        /// SERVICE_BATTERY and CHAR_BATTERY_LEVEL are the standard Battery Service and Battery
        /// Level identifiers, in base-UUID form.
        /// </summary>
        public static UUID SERVICE_BATTERY = UUID.FromString("0000180F-0000-1000-8000-00805F9B34FB");
        public static readonly UUID CHAR_BATTERY_LEVEL = UUID.FromString("00002A19-0000-1000-8000-00805F9B34FB");

        public static UUID OCW_SERVICE = UUID.FromString("50474500-4F43-5745-6172-706965636501");
        public static UUID OCW_BUTTONS=UUID.FromString("50474500-0000-5735-4254-6D7369686474");
        public static UUID OCW_BUTTONS_DESCRIPTOR = UUID.FromString("50474501-0000-0000-0000-424C45505454");

        public static UUID PTT868Service = UUID.FromString("53FEFACE-45EA-F4FA-69FC-6AD2E07861F4");
        /// <summary>
        /// PTT868Service2 holds the same UUID as PTT868Charact2, so either field matches a service
        /// or characteristic with that value.
        /// </summary>
        public static UUID PTT868Service2 = UUID.FromString("53FE8446-45EA-F4FA-69FC-6AD2E07861F4");
        public static UUID PTT868Charact1 = UUID.FromString("53FEBEEF-45EA-F4FA-69FC-6AD2E07861F4");

        public static UUID PTT868Charact2 = UUID.FromString("53FE8446-45EA-F4FA-69FC-6AD2E07861F4");

        public static UUID PTTZ_SERVICE = UUID.FromString("0000FFE0-0000-1000-8000-00805F9B34FB");
        public static UUID PTTZ_BUTTONS = UUID.FromString("0000FFE1-0000-1000-8000-00805F9B34FB");

        public static UUID AINA_SERV = UUID.FromString("127FACE1-CB21-11E5-93D0-0002A5D5C51B");
        public static UUID AINA_PTT_BUTTONS = UUID.FromString("127FBEEF-CB21-11E5-93D0-0002A5D5C51B");

        public static UUID InriciService = UUID.FromString("00006666-0000-1000-8000-00805f9b34fb");
        public static UUID InriciCharact = UUID.FromString("00008888-0000-1000-8000-00805f9b34fb");
        public static UUID InriciCharact2 = UUID.FromString("00008877-0000-1000-8000-00805f9b34fb");

        /// <summary>
        /// InricoBP01 and InricoS2 equal Gemeric and GenericAttribute, and InricoS3 equals
        /// SERVICE_BATTERY; the letter case does not matter because hex digits are parsed
        /// case-insensitively, so Equals is true for these pairs.
        /// </summary>
        public static UUID InricoBP01 = UUID.FromString("00001800-0000-1000-8000-00805f9b34fb");
        public static UUID InricoS2 = UUID.FromString("00001801-0000-1000-8000-00805f9b34fb");
        public static UUID InricoS3 = UUID.FromString("0000180f-0000-1000-8000-00805f9b34fb");
        public static UUID InricoS4 = UUID.FromString("0000180a-0000-1000-8000-00805f9b34fb");
        public static UUID InricoS5 = UUID.FromString("0000fef5-0000-1000-8000-00805f9b34fb");
        public static UUID InricoServiceBP01 = UUID.FromString("89a8591d-bb19-485b-9f59-58492bc33e24");
        public static UUID InricoButtonBp01 = UUID.FromString("894c8042-e841-461c-a5c9-5a73d25db08e");

        public static UUID InricoS7 = UUID.FromString("00004100-0000-1000-8000-00805f9b34fb");

        public static UUID MSI_SERVICE = UUID.FromString("0000FD8E-0000-1000-8000-00805F9B34FB");
        /// <summary>
        /// The four MSI characteristics differ from MSI_SERVICE only in their first group (0002,
        /// 0004, 0006 and 0007 before FD8E).
        /// </summary>
        public static UUID MSI_CHARACTERISTICS_PTT_STATE = UUID.FromString("0002FD8E-0000-1000-8000-00805F9B34FB");
        public static UUID MSI_CHARACTERISTICS_ORANGE_BUTTON_STATE = UUID.FromString("0004FD8E-0000-1000-8000-00805F9B34FB");
        public static UUID MSI_CHARACTERISTICS_FRONT_LEFT_BUTTON_STATE = UUID.FromString("0006FD8E-0000-1000-8000-00805F9B34FB");
        public static UUID MSI_CHARACTERISTICS_FRONT_RIGHT_BUTTON_STATE = UUID.FromString("0007FD8E-0000-1000-8000-00805F9B34FB");

        public static UUID UUID_Minew_Service = UUID.FromString("EBE0CCB0-7a0a-4b0c-8a1a-6ff2997da3a6");
        public static UUID UUID_Minew_Charact = UUID.FromString("EBE0CCC1-7a0a-4b0c-8a1a-6ff2997da3a6");
        public static UUID UUID_Minew_Charact2 = UUID.FromString("EBE0CCBB-7a0a-4b0c-8a1a-6ff2997da3a6");
        public static UUID UUID_Minew_Private = UUID.FromString("0000FFFA-0000-1000-8000-00805F9B34FB");
        public static UUID UUID_Descr1 = UUID.FromString("00002901-0000-1000-8000-00805F9B34FB");

        public static UUID Gemeric = UUID.FromString("00001800-0000-1000-8000-00805f9b34fb");
        public static UUID GenericAttribute = UUID.FromString("00001801-0000-1000-8000-00805f9b34fb");
        /// <summary>
        /// VALRT_SERVICE and the VALRT characteristics below share every group except the first,
        /// which runs from fffffff0 to fffffff5.
        /// </summary>
        public static UUID VALRT_SERVICE = UUID.FromString("fffffff0-00f7-4000-b000-000000000000");
        public static UUID StealthMode = UUID.FromString("FFFFFFF1-00F7-4000-B000-000000000000");
        public static byte[] Normal = { 0x00 };
        public static byte[] SoundDisable = { 0x01 };
        public static byte[] LedDisable = { 0x02 };
        public static byte[] AllDisable = { 0x03 };
        /// <summary>
        /// NoAlert has the same content as Normal, and Chirp the same as SoundDisable, but each is
        /// a separate array, so compare contents rather than references.
        /// </summary>
        public static byte[] NoAlert = { 0x00 };
        public static byte[] Chirp = { 0x01 };
        public static byte[] ChirpBlink = { 0x02 };

        public static UUID ACK_DETECT = UUID.FromString("FFFFFFF3-00F7-4000-B000-000000000000");

        public static byte[] RECEIVED_ACK = { 0x01 };
        public static byte[] CANCEL_ACK = { 0x00 };

        public static UUID CHAR_APP_VERIFICATION = UUID.FromString("fffffff5-00f7-4000-b000-000000000000");
        public static byte[] NEW_APP_VERIFICATION_VALUE = { 0x80, 0xbe, 0xf5, 0xac, 0xFF };

        public static UUID CHAR_DETECTION_CONFIG = UUID.FromString("fffffff2-00f7-4000-b000-000000000000");
        public static UUID VALRT_CHAR_DETECTION = UUID.FromString("fffffff4-00f7-4000-b000-000000000000");
        public static byte[] ENABLE_KEY_DETECTION_VALUE_Press = { 0x01 };
        public static byte[] ENABLE_KEY_DETECTION_VALUE_Long = { 0x02 };

        public static byte[] ENABLE_KEY_DETECTION_VALUE_LongPress = { 0x03 };
        public static byte[] ENABLE_KEY_DETECTION_VALUE_HighPress = { 0x07 };

        public static byte[] ENABLE_KEY_DETECTION_VALUE_ManDown = { 0x04 };
        public static byte[] ENABLE_KEY_DETECTION_VALUE_FallPress = { 0x06 };

    }


}
