/*
 * Inflates a zlib-compressed byte range through the zlib ZStream API, growing the output buffer
 * until the stream ends.
 */
using System;

using zlib;

/// <summary>
/// WelbeTec 壓縮/解壓縮的實做
/// </summary>
public static class Zutils
{
    private const int Z_NO_FLUSH = 0;
    private const int Z_STREAM_END = 1;

    /// <summary>
    /// 解壓縮
    /// </summary>
    /// <param name="b1"></param>
    /// <param name="off"></param>
    /// <param name="len"></param>
    /// <returns></returns>
    public static byte[] DeCompress (byte[] b1, int off, int len)
    {
        if (len <= 0)
            return (null);
        // The starting size is len rounded up to a multiple of 256: len 300 gives
        // (300+255)&0xFFFFFF00 = 512.
        int s2len = (int)((len + 255) & 0xFFFFFF00); // initial output buffer size
        int s3len = s2len; // max size
        byte[] buffer = new byte[s3len];
        ZStream zstream = new ZStream ();
        zstream.inflateInit ();
        try {
            zstream.next_in = b1;
            zstream.next_in_index = off;
            zstream.avail_in = len;
            int status;
            while (true) {
                zstream.next_out = buffer;
                // Each pass writes after the bytes already produced, at total_out.
                zstream.next_out_index = (int)zstream.total_out;
                zstream.avail_out = s2len;
                switch (status = zstream.inflate (Z_NO_FLUSH)) {
                case Z_STREAM_END:
                    Array.Resize<byte> (ref buffer, (int)zstream.total_out);
                    return (buffer);
                default:
                    // Status 0 means more output is pending, so the buffer grows by s2len; any
                    // status other than stream end throws.
                    if (status != Z_NO_FLUSH)
                        break;
                    s3len += s2len;
                    if (buffer.Length < s3len)
                        Array.Resize<byte> (ref buffer, s3len);
                    continue;
                }
                throw new ZStreamException ("inflating: " + zstream.msg);
            }
        } finally {
            // Runs on return and on throw, releasing the inflater's state.
            zstream.inflateEnd ();

            zstream.free ();
        }
    }
}
