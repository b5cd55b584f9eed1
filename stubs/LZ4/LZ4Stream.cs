// Stands in for lz4net's LZ4.LZ4Stream: compresses what is written or decompresses what is read (LZ4 frames),
// handing on to K4os.Compression.LZ4.Streams. The same class writes what it reads.
using System;
using System.IO;
using K4os.Compression.LZ4;
using K4os.Compression.LZ4.Streams;

namespace LZ4
{
	public enum LZ4StreamMode { Compress, Decompress }

	/// <summary>
	/// lz4net also has flags such as IsolateInnerStream and InteractiveRead. Only HighCompression
	/// is defined and read here, so Dispose always disposes the inner stream.
	/// </summary>
	[Flags]
	public enum LZ4StreamFlags { HighCompression = 2 }

	public class LZ4Stream : Stream
	{
		readonly Stream inner;

		public LZ4Stream(Stream innerStream, LZ4StreamMode compressionMode, LZ4StreamFlags compressionFlags, int blockSize)
		{
			inner = compressionMode == LZ4StreamMode.Decompress
				? K4os.Compression.LZ4.Streams.LZ4Stream.Decode(innerStream)
				: K4os.Compression.LZ4.Streams.LZ4Stream.Encode(innerStream, new LZ4EncoderSettings
				{
					BlockSize = blockSize,
					CompressionLevel = (compressionFlags & LZ4StreamFlags.HighCompression) != 0 ? LZ4Level.L09_HC : LZ4Level.L00_FAST,
				});
		}

		public override bool CanRead => inner.CanRead;
		public override bool CanSeek => false;
		public override bool CanWrite => inner.CanWrite;
		public override long Length => inner.Length;
		public override long Position { get => inner.Position; set => throw new NotSupportedException(); }
		public override int Read(byte[] buffer, int offset, int count) => inner.Read(buffer, offset, count);
		public override void Write(byte[] buffer, int offset, int count) => inner.Write(buffer, offset, count);
		public override void Flush() => inner.Flush();
		public override long Seek(long offset, SeekOrigin origin) => throw new NotSupportedException();
		public override void SetLength(long value) => throw new NotSupportedException();

		protected override void Dispose(bool disposing)
		{
			if (disposing)
				inner.Dispose();
			base.Dispose(disposing);
		}
	}
}
