/*
 * Adds no actions or handling of its own, so filtering and intent dispatch come entirely from
 * PTTBase.
 */
using Android.Content;
namespace AndroidBase
{
	public class PTTFactory : PTTBase
	{
        public PTTFactory(PttButtonReceiver receiver) : base(receiver) { }
        public override IntentFilter GetFilters()
        {

            return base.GetFilters();
        }
        public override bool OnReceive(Context context, string action, Intent intent)
        {
            return base.OnReceive(context, action, intent);
        }
    }
}
