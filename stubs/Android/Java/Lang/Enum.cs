// Stand-in for the Android platform (Mono.Android): java.lang.Enum, the base of bound Java enums.
namespace Java.Lang
{
    public abstract class Enum : Object
    {
        readonly string _name;

        protected Enum(string name, int ordinal)
        {
            _name = name;
            Ordinal = ordinal;
        }

        public int Ordinal { get; }

        public string Name() => _name;

        public override string ToString() => _name;
    }
}
