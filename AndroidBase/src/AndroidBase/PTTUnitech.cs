using Android.Content;

namespace AndroidBase
{
    /// <summary>
    /// Unitech handsets. No Unitech-specific broadcast is handled here; their keys go through the
    /// generic actions of PTTBase.
    /// </summary>
    public class PTTUnitech : PTTBase
    {
        public PTTUnitech(PttButtonReceiver receiver)
            : base(receiver)
        { }
    }
}
