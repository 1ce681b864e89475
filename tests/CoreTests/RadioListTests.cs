using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Xunit;

namespace CoreTests
{
    /// <summary>A list screen on the base RemoveRange, which always reports failure; the rows it is given are counted.</summary>
    class CountingRadioController : RadioControllerBase
    {
        public int GroupAdds, DispatcherAdds;
        public override void AddRangeTable(TypeSwich currentTypeSwitch, List<TypeItem> list = null, bool dontReload = false, bool reloadOnlyAdded = false, List<TypeItem> tableItemsAddAlarm = null, List<TypeItem> tableItemsAddBeacons = null, List<TypeItem> tableItemsAddGPS = null, List<TypeItem> tableItemsAddNoGPS = null, List<TypeItem> tableItemsAddOffline = null)
        {
            if (currentTypeSwitch == TypeSwich.Group) Interlocked.Increment(ref GroupAdds);
            if (currentTypeSwitch == TypeSwich.Dispatcher) Interlocked.Increment(ref DispatcherAdds);
        }
    }

    public class RadioListTests
    {
        [Fact]
        public async Task FullReloadWithFailedRemovalAddsRowsOnce()
        {
            var controller = new CountingRadioController();
            controller.ViewDidLoad();
            controller.TalkGroupClick();
            controller.DispatchersClick();
            for (int i = 0; i < 50 && (controller.GroupAdds == 0 || controller.DispatcherAdds == 0); i++)
                await Task.Delay(100);
            controller.Init();
            Assert.Equal(1, controller.GroupAdds);
            Assert.Equal(1, controller.DispatcherAdds);
        }
    }
}
