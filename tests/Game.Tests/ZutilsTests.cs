using System.IO;
using System.IO.Compression;
using System.Text;
using Xunit;

public class ZutilsTests
{
    [Fact]
    public void DeCompressInflatesAZlibStream()
    {
        byte[] plain = Encoding.UTF8.GetBytes("{\"1\":\"text one\",\"2\":\"text two\"}");
        var ms = new MemoryStream();
        using (var z = new ZLibStream(ms, CompressionLevel.Optimal, true)) z.Write(plain, 0, plain.Length);
        byte[] packed = ms.ToArray();

        Assert.Equal(plain, Zutils.DeCompress(packed, 0, packed.Length));
    }
}
