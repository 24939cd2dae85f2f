using System;
using System.IO;
using System.Threading.Tasks;
using Soap.Utils;
using Xunit;

namespace Soap.Tests
{
    // Downloads into the temp folder, read through file:// URLs (WebClient serves them as it does web ones).
    public class FileHelperTests
    {
        [Fact]
        public async Task TwoUrlsWithTheSameFileNameEachGiveTheirOwnContent()
        {
            var root = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            try
            {
                var first = Path.Combine(root, "a", "screenshot.png");
                var second = Path.Combine(root, "b", "screenshot.png");
                Directory.CreateDirectory(Path.GetDirectoryName(first));
                Directory.CreateDirectory(Path.GetDirectoryName(second));
                File.WriteAllText(first, "first");
                File.WriteAllText(second, "second");
                var target = Path.Combine(root, "downloads");

                var firstDownload = await FileHelper.DownloadFileAsync(new Uri(first).AbsoluteUri, target);
                var secondDownload = await FileHelper.DownloadFileAsync(new Uri(second).AbsoluteUri, target);

                Assert.Equal("first", File.ReadAllText(firstDownload));
                Assert.Equal("second", File.ReadAllText(secondDownload));
                Assert.Equal(firstDownload, await FileHelper.DownloadFileAsync(new Uri(first).AbsoluteUri, target));
            }
            finally
            {
                Directory.Delete(root, true);
            }
        }
    }
}
