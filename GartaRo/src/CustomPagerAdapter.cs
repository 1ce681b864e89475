/*
 * Serves a tabbed pager from caller-supplied fragment and title arrays, and builds one styled tab
 * TextView per position. The page count follows the title array, and GetItem indexes the fragment
 * array by the same position, so both arrays must line up. GetTabView inflates each tab view once
 * and caches it by position. UpdateTitles then rewrites the cached views in place, so it relies on
 * GetTabView having created a view for every index it touches.
 */
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;

namespace GartaRo
{
    public class CustomPagerAdapter : FragmentPagerAdapter
    {
        private const int PAGE_COUNT = 3;
        protected string[] _tabTitles;
        /// <summary>
        /// Tab views cached by position. Entries stay null until GetTabView inflates them.
        /// </summary>
        protected TextView[] _textTitle; 
        protected AndroidX.Fragment.App.Fragment[] _adapters;
        protected readonly Context _context;
        
        public CustomPagerAdapter(Context context, FragmentManager fm, string[] tabTitles, AndroidX.Fragment.App.Fragment[] adapters) : base(fm)
        {
            // The cache length is fixed from the first title array, so later title arrays passed
            // to UpdateTitles can be no longer than this one.
            _textTitle = new TextView[tabTitles.Length];
            _tabTitles = tabTitles;
            _adapters = adapters;
            _context = context;
        }

        public override AndroidX.Fragment.App.Fragment GetItem(int position)
        {
            System.Console.WriteLine("GetItem position=" + position.ToString());
            // Returns the same fragment instance given at construction rather than creating a new
            // one.
            return _adapters[position];
        }

        public override int Count
        {
            get { return _tabTitles.Length; }
        }

        public override Java.Lang.ICharSequence GetPageTitleFormatted(int position)
        {            
            // Converts the whole title array on each call and returns only the entry at the
            // requested position.
            return CharSequence.ArrayFromStringArray(_tabTitles)[position];
        }

        /// <summary>
        /// Replaces the titles that Count and GetPageTitleFormatted read, and upper-cases the text
        /// on each cached tab view.
        /// </summary>
        public void UpdateTitles(string[] tabTitles)
        {
            _tabTitles = tabTitles;
            for (var i=0; i<tabTitles.Length; i++) 
            {
                _textTitle[i].Text = _tabTitles[i].ToUpper();
            }
        }

        public TextView GetTabView(Android.Views.View v, int position, string color = "#ffffffff")
        {
            if (_textTitle[position]==null) 
            {
                // Inflated without a parent, so the caller attaches the returned view itself.
                _textTitle[position] = (TextView)LayoutInflater.From(_context).Inflate(Resource.Layout.custom_tab, null);                

            }
            // On screens with a density of 1.5 or less, text is forced to 9sp. Denser screens keep
            // the size from the layout.
            if (NavigationUi.Instance.DisplayDensity <= 1.5f) 
            {
                _textTitle[position].SetTextSize(ComplexUnitType.Sp, 9);
            }
            _textTitle[position].Text = _tabTitles[position].ToUpper();
            // The colour is an ARGB hex string. The default "#ffffffff" is opaque white.
            _textTitle[position].SetTextColor(Android.Graphics.Color.ParseColor(color));            
            _textTitle[position].SetMaxLines(1);            
            return _textTitle[position];
        }
    }
}
