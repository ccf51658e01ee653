// Stand-in for the zlib.net library (namespace zlib: ZStream, ZOutputStream, ZStreamException),
// handing the work on to System.IO.Compression.ZLibStream (RFC 1950 streams).
using System;
using System.IO;
using System.IO.Compression;

namespace zlib
{
    public class ZStreamException : IOException
    {
        public ZStreamException(string message) : base(message) { }
    }

    /// <summary>The buffer-driven inflater: the caller sets next_in/avail_in and next_out/avail_out,
    /// then calls inflate until it answers Z_STREAM_END. The whole input given so far is inflated on
    /// the first call; the output is then handed out as avail_out allows.</summary>
    public class ZStream
    {
        const int Z_OK = 0, Z_STREAM_END = 1, Z_STREAM_ERROR = -2, Z_DATA_ERROR = -3, Z_BUF_ERROR = -5;

        public byte[] next_in;
        public int next_in_index;
        public int avail_in;
        public byte[] next_out;
        public int next_out_index;
        public int avail_out;
        public long total_out;
        public string msg;

        byte[] inflated;   // all output of the stream, once inflated
        int handedOut;     // how much of it has gone to next_out
        bool open;

        public int inflateInit()
        {
            inflated = null; handedOut = 0; total_out = 0; msg = null;
            open = true;
            return Z_OK;
        }

        public int inflate(int flush)
        {
            if (!open) { msg = "stream not initialised"; return Z_STREAM_ERROR; }
            if (inflated == null)
            {
                if (avail_in <= 0) return Z_BUF_ERROR;
                try
                {
                    using (var src = new MemoryStream(next_in, next_in_index, avail_in, false))
                    using (var z = new ZLibStream(src, CompressionMode.Decompress))
                    using (var dst = new MemoryStream())
                    {
                        z.CopyTo(dst);
                        inflated = dst.ToArray();
                    }
                }
                catch (InvalidDataException e) { msg = e.Message; return Z_DATA_ERROR; }
                // ZLibStream stops quietly at the end of a cut-off stream; the Adler-32 trailer tells.
                if (avail_in < 6 || Adler32(inflated) != ReadBigEndian(next_in, next_in_index + avail_in - 4))
                {
                    inflated = null;
                    msg = "incomplete or damaged zlib stream";
                    return Z_DATA_ERROR;
                }
                next_in_index += avail_in;
                avail_in = 0;
            }
            int n = Math.Min(avail_out, inflated.Length - handedOut);
            if (n > 0)
            {
                Array.Copy(inflated, handedOut, next_out, next_out_index, n);
                handedOut += n; next_out_index += n; avail_out -= n; total_out += n;
            }
            if (handedOut == inflated.Length) return Z_STREAM_END;
            return n > 0 ? Z_OK : Z_BUF_ERROR;
        }

        static uint Adler32(byte[] data)
        {
            uint a = 1, b = 0;
            foreach (byte x in data) { a = (a + x) % 65521; b = (b + a) % 65521; }
            return (b << 16) | a;
        }

        static uint ReadBigEndian(byte[] buf, int at)
        {
            return (uint)(buf[at] << 24 | buf[at + 1] << 16 | buf[at + 2] << 8 | buf[at + 3]);
        }

        public int inflateEnd()
        {
            open = false;
            return Z_OK;
        }

        public void free()
        {
            next_in = null; next_out = null; inflated = null; msg = null;
        }
    }

    /// <summary>A write-only stream over an output stream: with a level it deflates what is written;
    /// without one it inflates what is written (at Close, when the whole compressed input is in).
    /// Close finishes the stream and closes the output stream.</summary>
    public class ZOutputStream : Stream
    {
        readonly Stream output;
        readonly ZLibStream deflater;       // compress mode
        readonly MemoryStream compressed;   // decompress mode: the bytes written so far
        bool closed;

        public ZOutputStream(Stream output)
        {
            this.output = output;
            compressed = new MemoryStream();
        }

        public ZOutputStream(Stream output, int level)
        {
            this.output = output;
            deflater = new ZLibStream(output, ToLevel(level), true);
        }

        static CompressionLevel ToLevel(int level)
        {
            if (level == 0) return CompressionLevel.NoCompression;
            if (level >= 1 && level <= 3) return CompressionLevel.Fastest;
            if (level >= 8) return CompressionLevel.SmallestSize;
            return CompressionLevel.Optimal;
        }

        public override void Write(byte[] buffer, int offset, int count)
        {
            if (closed) throw new ObjectDisposedException(nameof(ZOutputStream));
            if (deflater != null) deflater.Write(buffer, offset, count);
            else compressed.Write(buffer, offset, count);
        }

        public override void Flush()
        {
            if (deflater != null) deflater.Flush();
            output.Flush();
        }

        public override void Close()
        {
            if (closed) return;
            closed = true;
            try
            {
                if (deflater != null) deflater.Dispose();
                else
                {
                    compressed.Position = 0;
                    try
                    {
                        using (var z = new ZLibStream(compressed, CompressionMode.Decompress)) z.CopyTo(output);
                    }
                    catch (InvalidDataException e) { throw new ZStreamException("inflating: " + e.Message); }
                }
            }
            finally
            {
                output.Close();
                base.Close();
            }
        }

        public override bool CanRead { get { return false; } }
        public override bool CanSeek { get { return false; } }
        public override bool CanWrite { get { return !closed; } }
        public override long Length { get { throw new NotSupportedException(); } }
        public override long Position { get { throw new NotSupportedException(); } set { throw new NotSupportedException(); } }
        public override int Read(byte[] buffer, int offset, int count) { throw new NotSupportedException(); }
        public override long Seek(long offset, SeekOrigin origin) { throw new NotSupportedException(); }
        public override void SetLength(long value) { throw new NotSupportedException(); }
    }
}
