// Stand-in for the TinyPNG (Tinify) .NET client, which is not served here: only the members
// UtilityLayer.FileUpload calls. It does not compress: the image comes back as it went in.
using System.Threading.Tasks;

namespace TinifyAPI
{
    public static class Tinify
    {
        public static Source FromBuffer(byte[] buffer) => new Source(buffer);
    }

    public class Source
    {
        private readonly byte[] buffer;
        public Source(byte[] buffer) { this.buffer = buffer; }
        public Task<byte[]> ToBuffer() => Task.FromResult(buffer);
    }
}
