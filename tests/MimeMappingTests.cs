/*
 * Checks System.Web MimeMapping: known extensions map to their types regardless of case, and an
 * unknown one falls back to application/octet-stream.
 */
using System.Web;
using Xunit;

namespace Tests
{
    public class MimeMappingTests
    {
        [Fact]
        public void KnownNamesMapAndUnknownFallsBack()
        {
            Assert.Equal("application/pdf", MimeMapping.GetMimeMapping("report.pdf"));
            Assert.Equal("image/jpeg", MimeMapping.GetMimeMapping("Photo.JPG"));
            Assert.Equal("application/octet-stream", MimeMapping.GetMimeMapping("notes.unknownext"));
        }
    }
}
