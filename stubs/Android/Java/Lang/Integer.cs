// Stand-in for the Android platform (Mono.Android): java.lang.Integer (a boxed int).
namespace Java.Lang
{
    public sealed class Integer : Object
    {
        public Integer(int value) : base((object)value) { }

        public int IntValue() => (int)BoxedValue;

        public static explicit operator int(Integer value) => value.IntValue();
    }
}
