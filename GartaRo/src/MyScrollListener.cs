/*
 * Scroll listener that forwards each vertical scroll delta to the owning chat table; changes in
 * scroll state are received but trigger nothing.
 */
using AndroidX.RecyclerView.Widget;

namespace GartaRo
{
    public class MyScrollListener : RecyclerView.OnScrollListener
    {
        /// <summary>
        /// Owning table; may be null, in which case scrolling is ignored.
        /// </summary>
        public TableChat Main;


        public MyScrollListener(TableChat main)
        {
            Main = main;
        }

        public override void OnScrollStateChanged(RecyclerView recyclerView, int newState)
        {
            base.OnScrollStateChanged(recyclerView, newState);
            switch (newState)
            {   //Not scrolling.
                case RecyclerView.ScrollStateIdle:
                    break;
                //The recyclerView is actively  scrolled due to being dragged.
                case RecyclerView.ScrollStateDragging:
                    break;
                //The recyclerView is scrolled due to an abstract physics model.
                case RecyclerView.ScrollStateSettling:
                    break;
            }

        }

        public override void OnScrolled(RecyclerView recyclerView, int dx, int dy)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                base.OnScrolled(recyclerView, dx, dy);
                // Only the vertical delta is passed; positive dy means the content moved up.
                Main?.SetScrolled(dy);
            });
        }
    }
}
