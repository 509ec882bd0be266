using System.IO;
using SmartBoard.Common;
using Xunit;

namespace SmartBoard.Tests
{
    public class UtilsTests : WithoutWpf
    {
        [Fact]
        public void SaveFormatFollowsTheExtensionAndAnythingElseIsTheBoardsOwnFile()
        {
            Assert.Equal(Utils.FileTypes.JPEG, Utils.GetExtType(@"C:\Docs\MeetingMate 1.jpg"));
            Assert.Equal(Utils.FileTypes.JPEG, Utils.GetExtType("page.JPEG"));
            Assert.Equal(Utils.FileTypes.PDF, Utils.GetExtType("notes.Pdf"));
            Assert.Equal(Utils.FileTypes.PowerPoint, Utils.GetExtType("slides.ppt"));
            Assert.Equal(Utils.FileTypes.PowerPoint, Utils.GetExtType("slides.pptx"));
            Assert.Equal(Utils.FileTypes.HSM, Utils.GetExtType("MeetingMate 2.hsm"));
            Assert.Equal(Utils.FileTypes.HSM, Utils.GetExtType("no extension"));
        }

        [Fact]
        public void PdfPageSizeTurnsWpfUnitsIntoCentimetres()
        {
            Assert.Equal(2.54, Utils.PxToCm(96), 10);
            Assert.Equal(50.8, Utils.PxToCm(1920), 10);
        }

        [Fact]
        public void FoldersExistWhenReturned()
        {
            Assert.True(Directory.Exists(Utils.GetTempPath()));
            Assert.True(Directory.Exists(Utils.GetDataPath()));
            Assert.True(Directory.Exists(Utils.GetUpdatePath()));
            Assert.StartsWith(Utils.GetDataPath(), Utils.GetUpdatePath());
        }
    }
}
