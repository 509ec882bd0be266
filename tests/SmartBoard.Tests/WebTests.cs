using SmartBoard.ViewModel;
using Xunit;

namespace SmartBoard.Tests
{
    public class WebTests : WithoutWpf
    {
        [Fact]
        public void AnAddressWithoutSchemeIsCompletedAndBlankStaysBlank()
        {
            var model = new ToolWebWindowViewModel();
            model.Url = "example.com";
            Assert.Equal("http://example.com", model.Url);
            model.Url = "https://example.com/a";
            Assert.Equal("https://example.com/a", model.Url);
            model.Url = "about:blank";
            Assert.Equal("about:blank", model.Url);
        }
    }
}
