/*
 * Android style resource holder; ResourceIdManager updates ID values once when the type is first
 * used; instances cannot be created.
 */
using Android.Runtime;

namespace GartaRo
{
    public partial class Resource
    {
        public partial class Style
        {
            static Style()
            {
                ResourceIdManager.UpdateIdValues();
            }
            private Style()
            {
            }
        }
    }
}
