using Xunit;

namespace CoreTests
{
    /// <summary>The "type:id@name" addresses that every message source and default target uses.</summary>
    public class AddressTests
    {
        static (string id, TypeSwich type, string name) Parse(string address)
        {
            string id = "0", name = "", dispId = "";
            var type = TypeSwich.unknown;
            ParseInfo.ParseSourse(address, ref id, ref type, ref name, ref dispId);
            return (id, type, name);
        }

        [Fact]
        public void SourceAddressGivesIdTypeAndName()
        {
            Assert.Equal(("5", TypeSwich.Group, "Sys1"), Parse("group:5@Sys1"));
            Assert.Equal(("1002", TypeSwich.Radio, "Radio 2"), Parse("Radio:1002:Radio 2"));
            Assert.Equal(("7", TypeSwich.Dispatcher, ""), Parse("user:7"));
            // Without a type prefix nothing is parsed.
            Assert.Equal(("0", TypeSwich.unknown, ""), Parse("1002"));
        }
    }
}
