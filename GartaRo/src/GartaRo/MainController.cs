/*
 * Declares an empty MainController class inside the nested GartaRo.GartaRo namespace.
 */
using Android.Bluetooth;
using Android.Content;
using Android.Content.PM;

namespace GartaRo.GartaRo
{
    public class MainController
    {
    }
}
