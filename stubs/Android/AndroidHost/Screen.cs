// Stand-in for the Android platform: the host's view of the screen. Lists the current activity and its
// visible views (id name, class, text), one line each, for a launcher or a test to print. Draw is the frame a
// launcher draws before it prints: the visible lists lay out what their adapters hold.
using System.Collections.Generic;
using System.Text;
using Android.Views;
using Android.Widget;

namespace AndroidHost
{
    public static class Screen
    {
        public static string Describe()
        {
            var activity = Activities.Current;
            var sb = new StringBuilder();
            sb.AppendLine("[" + (activity == null ? "no activity" : activity.GetType().Name) + "]");
            if (activity?.ContentView != null)
                Walk(activity.ContentView, 1, sb);
            return sb.ToString();
        }

        static void Walk(View v, int depth, StringBuilder sb)
        {
            if (v.Visibility != ViewStates.Visible)
                return;
            if (v.IdName != null || v is TextView)
            {
                sb.Append(' ', depth * 2).Append(v.IdName ?? "-").Append(' ').Append(v.GetType().Name);
                if (v is TextView t && !string.IsNullOrEmpty(t.Text))
                    sb.Append(" \"").Append(t.Text).Append('"');
                if (!v.Enabled)
                    sb.Append(" (disabled)");
                sb.AppendLine();
            }
            if (v is ViewGroup g)
                for (int i = 0; i < g.ChildCount; i++)
                    Walk(g.GetChildAt(i), depth + 1, sb);
        }

        /// <summary>Draws a frame of the views under root: each visible RecyclerView lays out its adapter's rows.</summary>
        public static void Draw(View root)
        {
            if (root == null || root.Visibility != ViewStates.Visible)
                return;
            (root as AndroidX.RecyclerView.Widget.RecyclerView)?.Draw();
            if (root is ViewGroup g)
                for (int i = 0; i < g.ChildCount; i++)
                    Draw(g.GetChildAt(i));
        }

        /// <summary>Finds a view of the current activity by its id name.</summary>
        public static View Find(string idName)
        {
            var root = Activities.Current?.ContentView;
            return root == null ? null : Find(root, idName);
        }

        static View Find(View v, string idName)
        {
            if (v.IdName == idName)
                return v;
            if (v is ViewGroup g)
                for (int i = 0; i < g.ChildCount; i++)
                {
                    var f = Find(g.GetChildAt(i), idName);
                    if (f != null)
                        return f;
                }
            return null;
        }
    }
}
