/*
 * Holds a message, an address, a state color, and clickable and sound flags.
 */
using Android.Graphics;

namespace GartaRo
{
    public class NotifyStatusType
    {
        public string message;
        public string address;
        public Color stateColor;
        public bool clickable;
        public bool soundEnable;

    }
}
