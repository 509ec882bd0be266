using System.Linq;
using INFRA;
using Xunit;

namespace SmartBoard.Tests
{
    public class HotkeyTests : WithoutWpf
    {
        /// <summary>
        /// The window procedure finds a pressed hotkey's action by its id, so sixteen keys
        /// registered from one thread must not share one.
        /// </summary>
        [Fact]
        public void EachHotkeyGetsItsOwnId()
        {
            var ids = Enumerable.Range(0, 16).Select(i => new GlobalHotkeys().HotkeyID).ToList();
            Assert.Equal(16, ids.Distinct().Count());
        }
    }
}
