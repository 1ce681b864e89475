/*
 * Declares two key-event contracts bridged to Java objects. One is a handler that receives PTT,
 * SOS and generic key callbacks. The other is a monitor that accepts a handler through SetHandler
 * and exposes matching Notify calls.
 */
namespace Android.App
{
    public interface IGotaKeyHandler : Android.OS.IInterface, Android.Runtime.IJavaObject, System.IDisposable
    {
        void OnPTTKeyDown();
        void OnPTTKeyUp();
        void OnSOSKeyDown();
        void OnSOSKeyUp();
        void OnSOSKeyLong();
        /// <summary>
        /// The generic key callbacks carry the raw key code, while the PTT and SOS callbacks carry
        /// none.
        /// </summary>
        void OnKeyDown(int keyCode);
        void OnKeyUp(int keyCode);
        void OnKeyLong(int keyCode);
    }

    public interface IGotaKeyMonitor : Android.OS.IInterface, Android.Runtime.IJavaObject, System.IDisposable
    {
        IGotaKeyHandler SetHandler(IGotaKeyHandler callback);
        void NotifyPTTKeyDown();
        void NotifyPTTKeyUp();
        void NotifySOSKeyDown();
        void NotifySOSKeyUp();
        void NotifySOSKeyLong();
        void NotifyKeyDown(int keyCode);
        void NotifyKeyUp(int keyCode);
        void NotifyKeyLong(int keyCode);
        bool PassToUser();
    }
}
