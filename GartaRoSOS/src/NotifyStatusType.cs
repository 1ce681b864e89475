/*
 * Carries a status message with its address, colour, and click and sound flags.
 */
using Android.Graphics;

namespace GartaRo
{
   public class NotifyStatusType
   {
      public string message;
      public string address;
      public Android.Graphics.Color stateColor;
      public bool clickable;
      public bool soundEnable;
   }
}
