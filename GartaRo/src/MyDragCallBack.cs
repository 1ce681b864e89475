/*
 * Forbids dragging an AppBarLayout directly: CanDrag returns false for every view.
 */
using Google.Android.Material.AppBar;
using Java.Lang;

namespace GartaRo
{
    public class MyDragCallBack : AppBarLayout.Behavior.DragCallback
    {
        public override bool CanDrag(Java.Lang.Object @object)
        {
            return false;
        }
    }
}
