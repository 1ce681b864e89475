/*
 * Names resource kinds as integer codes: All is zero, and the others run without gaps from 1 to
 * 27.
 */
namespace AndroidBase
{
    /// <summary>
    /// Resource kinds; values are explicit, so existing numbers must not change.
    /// </summary>
    public enum ResType : int
    {
        /// <summary>
        /// Zero is the enum's default value, so an unassigned ResType reads as All.
        /// </summary>
        All = 0,
        Ptt = 1,
        Alarm = 2,
        RadioTable = 3,
        JobTable = 4,
        TaskBox = 5,
        MessagesTable = 6,
        SettingsTable = 7,
        Chat = 8,
        Map = 9,
        Beacon = 10,
        RadioImagesType = 11,
        UserDispatcher = 12,
        UserChoose = 13,
        ChatJournal = 14,
        is_Avatar = 15,
        RESOURCE = 16,
        ResMain = 17,
        Main = 18,
        Normal = 19,
        Telo = 20,
        Ico = 21,
        Drawable = 22,
        LocalFlags = 23,
        MessageImagesType = 24,
        MessageUsers = 25,
        Button = 26,
        /// <summary>
        /// Raw holds the highest value, 27.
        /// </summary>
        Raw = 27,
    }
}
