/*
 * Holds one message entry: sender name, text, date, new-message flag and key data.
 */
using System;

namespace GartaRo
{
    public class MessageAdapterType
    {
        public string TextName;
        public string TextMessage;
        public DateTime TextDate;
        public Boolean NewMessage;

        public MessageKeyType UserInfo = new MessageKeyType();
    }
}
