/*
 * Maps a file name to its MIME type by delegating to MimeTypes.GetMimeType.
 */
using Helpers;

namespace System.Web
{
    public static class MimeMapping
    {
        public static string GetMimeMapping(string fileName)
        {
            return MimeTypes.GetMimeType(fileName);
        }
    }
}
