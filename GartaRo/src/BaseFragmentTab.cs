using AndroidX.ViewPager.Widget;
using Google.Android.Material.Tabs;

namespace GartaRo
{
    /// <summary>
    /// Base of the in-app windows whose pages sit in a pager under a tab strip (the layout's
    /// "pager" and "sliding_tabs"). A window fills _adapters and _titles in OnActivityCreated and
    /// then calls CreateAdapters; choosing a page calls Click with its position.
    /// </summary>
    public class BaseFragmentTab : BaseFragment
    {
        protected ViewPager _pager;
        protected TabLayout _tabLayout;
        protected CustomPagerAdapter _pagerAdapter;
        protected AndroidX.Fragment.App.Fragment[] _adapters;
        protected string[] _titles;

        /// <summary>
        /// Builds the pager from _adapters and _titles, which must have the same length, and puts
        /// one custom tab view per page into the tab strip.
        /// </summary>
        protected void CreateAdapters()
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                _pager = View.FindViewById<ViewPager>(Resource.Id.pager);
                _tabLayout = View.FindViewById<TabLayout>(Resource.Id.sliding_tabs);
                _pagerAdapter = new CustomPagerAdapter(Activity, ChildFragmentManager, _titles, _adapters);
                _pager.Adapter = _pagerAdapter;
                _pager.PageSelected += (sender, e) =>
                {
                    _lastPosition = e.Position;
                    Click(e.Position);
                };
                _tabLayout.SetupWithViewPager(_pager);
                for (int i = 0; i < _titles.Length; i++)
                {
                    _tabLayout.GetTabAt(i)?.SetCustomView(_pagerAdapter.GetTabView(null, i));
                }
            });
        }

        protected void SetItem(int position)
        {
            TryCatchMethod.ActionTryCatch(() =>
            {
                _pager?.SetCurrentItem(position, false);
            });
        }
    }
}
