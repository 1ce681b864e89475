// Stand-in for the Android platform (Mono.Android): android.nfc. The device has an NFC adapter, enabled, that
// reads no tag unless a host delivers one (an intent with ExtraNdefMessages through AndroidHost.Activities.NewIntent).
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;

namespace Android.Nfc
{
    [Flags]
    public enum NfcReaderFlags
    {
        NfcA = 1,
        NfcB = 2,
        NfcF = 4,
        NfcV = 8,
        NfcBarcode = 16,
        SkipNdefCheck = 128,
        NoPlatformSounds = 256,
    }

    public sealed class NfcAdapter : Java.Lang.Object
    {
        public const string ActionNdefDiscovered = "android.nfc.action.NDEF_DISCOVERED";
        public const string ActionTechDiscovered = "android.nfc.action.TECH_DISCOVERED";
        public const string ActionTagDiscovered = "android.nfc.action.TAG_DISCOVERED";
        public const string ActionAdapterStateChanged = "android.nfc.action.ADAPTER_STATE_CHANGED";
        public const string ActionTransactionDetected = "android.nfc.action.TRANSACTION_DETECTED";
        public const string ExtraNdefMessages = "android.nfc.extra.NDEF_MESSAGES";
        public const string ExtraTag = "android.nfc.extra.TAG";
        public const string ExtraId = "android.nfc.extra.ID";
        public const string ExtraReaderPresenceCheckDelay = "presence";
        public const string ExtraAdapterState = "android.nfc.extra.ADAPTER_STATE";

        public interface IReaderCallback : IJavaObject
        {
            void OnTagDiscovered(Tag tag);
        }

        static readonly NfcAdapter _default = new NfcAdapter();

        public static NfcAdapter GetDefaultAdapter(Context context) => _default;

        public bool IsEnabled => true;

        public void EnableForegroundDispatch(Activity activity, PendingIntent intent, IntentFilter[] filters, string[][] techLists) { }

        public void DisableForegroundDispatch(Activity activity) { }

        public void EnableReaderMode(Activity activity, IReaderCallback callback, [GeneratedEnum] NfcReaderFlags flags, Bundle extras) { }

        public void DisableReaderMode(Activity activity) { }
    }

    public sealed class NfcManager : Java.Lang.Object
    {
        public NfcAdapter DefaultAdapter => NfcAdapter.GetDefaultAdapter(null);
    }

    public sealed class NdefRecord : Java.Lang.Object, IParcelable
    {
        public const short TnfEmpty = 0;
        public const short TnfWellKnown = 1;
        public const short TnfMimeMedia = 2;
        public const short TnfAbsoluteUri = 3;
        public const short TnfExternalType = 4;
        public const short TnfUnknown = 5;

        readonly byte[] _type, _id, _payload;

        public NdefRecord(short tnf, byte[] type, byte[] id, byte[] payload)
        {
            Tnf = tnf;
            _type = type ?? new byte[0];
            _id = id ?? new byte[0];
            _payload = payload ?? new byte[0];
        }

        public short Tnf { get; }

        public byte[] GetTypeInfo() => (byte[])_type.Clone();

        public byte[] GetId() => (byte[])_id.Clone();

        public byte[] GetPayload() => (byte[])_payload.Clone();

        public static NdefRecord CreateMime(string mimeType, byte[] mimeData) => new NdefRecord(TnfMimeMedia, System.Text.Encoding.ASCII.GetBytes(mimeType ?? ""), new byte[0], mimeData);

        public static NdefRecord CreateTextRecord(string languageCode, string text)
        {
            var lang = System.Text.Encoding.ASCII.GetBytes(languageCode ?? "en");
            var body = System.Text.Encoding.UTF8.GetBytes(text ?? "");
            var payload = new byte[1 + lang.Length + body.Length];
            payload[0] = (byte)lang.Length;
            Array.Copy(lang, 0, payload, 1, lang.Length);
            Array.Copy(body, 0, payload, 1 + lang.Length, body.Length);
            return new NdefRecord(TnfWellKnown, new byte[] { (byte)'T' }, new byte[0], payload);
        }
    }

    public sealed class NdefMessage : Java.Lang.Object, IParcelable
    {
        readonly NdefRecord[] _records;

        public NdefMessage(NdefRecord[] records) { _records = records ?? new NdefRecord[0]; }

        public NdefMessage(NdefRecord record, params NdefRecord[] records)
        {
            var all = new List<NdefRecord> { record };
            if (records != null)
                all.AddRange(records);
            _records = all.ToArray();
        }

        public NdefRecord[] GetRecords() => (NdefRecord[])_records.Clone();

        public byte[] ToByteArray()
        {
            var bytes = new List<byte>();
            foreach (var r in _records)
                bytes.AddRange(r.GetPayload());
            return bytes.ToArray();
        }
    }

    /// <summary>A tag the host delivered; it holds the NDEF message and can be written (kept in memory).</summary>
    public sealed class Tag : Java.Lang.Object, IParcelable
    {
        public Tag(byte[] id, NdefMessage message)
        {
            Id = id ?? new byte[0];
            Message = message;
        }

        internal NdefMessage Message;

        public byte[] Id { get; }

        public byte[] GetId() => (byte[])Id.Clone();

        public string[] GetTechList() => new[] { "android.nfc.tech.Ndef", "android.nfc.tech.NfcA" };
    }
}

namespace Android.Nfc.Tech
{
    public interface ITagTechnology : IJavaObject
    {
        Tag Tag { get; }
        bool IsConnected { get; }
        void Connect();
        void Close();
    }

    public sealed class Ndef : Java.Lang.Object, ITagTechnology
    {
        Ndef(Tag tag) { Tag = tag; }

        public static Ndef Get(Tag tag) => tag == null ? null : new Ndef(tag);

        public Tag Tag { get; }

        public bool IsConnected { get; private set; }

        public bool IsWritable => true;

        public int MaxSize => 8192;

        public NdefMessage CachedNdefMessage => Tag.Message;

        public void Connect() => IsConnected = true;

        public void Close() => IsConnected = false;

        public NdefMessage NdefMessage => Tag.Message;

        public void WriteNdefMessage(NdefMessage msg)
        {
            if (!IsConnected)
                throw new Java.IO.IOException("not connected");
            Tag.Message = msg;
        }
    }

    public sealed class NfcA : Java.Lang.Object, ITagTechnology
    {
        NfcA(Tag tag) { Tag = tag; }

        public static NfcA Get(Tag tag) => tag == null ? null : new NfcA(tag);

        public Tag Tag { get; }

        public bool IsConnected { get; private set; }

        public void Connect() => IsConnected = true;

        public void Close() => IsConnected = false;

        public byte[] GetAtqa() => new byte[2];

        public short Sak => 0;

        /// <summary>
        /// A Type 2 tag's memory: 4 header pages (UID, lock bytes, capability container), then the NDEF message
        /// in a TLV. READ (0x30 page) answers 4 pages; FAST_READ (0x3A start end) answers pages start..end.
        /// </summary>
        public byte[] Transceive(byte[] data)
        {
            if (!IsConnected)
                throw new Java.IO.IOException("not connected");
            var mem = new System.Collections.Generic.List<byte>();
            var id = Tag.Id ?? new byte[0];
            for (int i = 0; i < 8; i++)
                mem.Add(i < id.Length ? id[i] : (byte)0);
            mem.AddRange(new byte[] { 0, 0, 0, 0, 0xE1, 0x10, 0x6D, 0x00 });
            var ndef = Tag.Message?.ToByteArray() ?? new byte[0];
            mem.Add(0x03);
            if (ndef.Length < 0xFF)
                mem.Add((byte)ndef.Length);
            else
                mem.AddRange(new byte[] { 0xFF, (byte)(ndef.Length >> 8), (byte)ndef.Length });
            mem.AddRange(ndef);
            mem.Add(0xFE);
            int start = data != null && data.Length > 1 ? data[1] : 0;
            int end = data != null && data.Length > 2 && data[0] == 0x3A ? data[2] : start + 3;
            var result = new byte[System.Math.Max(0, end - start + 1) * 4];
            for (int i = 0; i < result.Length; i++)
                result[i] = start * 4 + i < mem.Count ? mem[start * 4 + i] : (byte)0;
            return result;
        }
    }

    public sealed class NdefFormatable : Java.Lang.Object, ITagTechnology
    {
        NdefFormatable(Tag tag) { Tag = tag; }
        public static NdefFormatable Get(Tag tag) => tag == null ? null : new NdefFormatable(tag);
        public Tag Tag { get; }
        public bool IsConnected { get; private set; }
        public void Connect() => IsConnected = true;
        public void Close() => IsConnected = false;
        public void Format(NdefMessage firstMessage) => Tag.Message = firstMessage;
    }
}
