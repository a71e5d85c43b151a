// Stands in for one direction of a Bluetooth RFCOMM byte stream (the socket's input or output
// stream): bytes written at one end are read, in order, at the other.
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;

namespace Stubs.Adapter
{
	public class ByteStream : Stream
	{
		private readonly Queue<byte> Bytes = new Queue<byte>();
		private readonly Action<byte[]> Received;
		private bool Closed;

		/// <param name="received">Called with each write instead of queueing it (the adapter's end).</param>
		public ByteStream(Action<byte[]> received)
		{
			Received = received;
		}

		public int Available
		{
			get { lock (Bytes) return Bytes.Count; }
		}

		public override bool CanRead { get { return true; } }
		public override bool CanSeek { get { return false; } }
		public override bool CanWrite { get { return true; } }
		public override long Length { get { throw new NotSupportedException(); } }
		public override long Position { get { throw new NotSupportedException(); } set { throw new NotSupportedException(); } }

		/// <summary>Waits for at least one byte; 0 once the stream is closed.</summary>
		public override int Read(byte[] buffer, int offset, int count)
		{
			lock (Bytes)
			{
				while (Bytes.Count == 0)
				{
					if (Closed) return 0;
					Monitor.Wait(Bytes);
				}
				int read = 0;
				while (read < count && Bytes.Count > 0) buffer[offset + read++] = Bytes.Dequeue();
				return read;
			}
		}

		public override void Write(byte[] buffer, int offset, int count)
		{
			byte[] data = new byte[count];
			Array.Copy(buffer, offset, data, 0, count);
			lock (Bytes)
			{
				if (Closed) throw new IOException("Broken pipe");
			}
			if (Received != null)
			{
				Received(data);
				return;
			}
			lock (Bytes)
			{
				foreach (byte b in data) Bytes.Enqueue(b);
				Monitor.PulseAll(Bytes);
			}
		}

		public override void Close()
		{
			lock (Bytes)
			{
				Closed = true;
				Bytes.Clear();
				Monitor.PulseAll(Bytes);
			}
			base.Close();
		}

		public override void Flush() { }
		public override long Seek(long offset, SeekOrigin origin) { throw new NotSupportedException(); }
		public override void SetLength(long value) { throw new NotSupportedException(); }
	}
}
