// Stand-in for the vendor's SQL Server as System.Data.SqlClient reaches it: a small TDS server on
// 127.0.0.1 that answers pre-login without encryption (ENCRYPT_NOT_SUP, no MARS), accepts any
// login, and runs RPC calls of stored procedures on SqlDatabase, answering with result rows
// (int, bigint, tinyint, uniqueidentifier, nvarchar(max), varbinary(max)), return status and
// DONE tokens. Other requests get an empty DONE.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace Stubs.Servers
{
	public partial class SqlServer
	{
		public SqlDatabase Database;
		public int Port;
		private TcpListener Listener;

		public SqlServer(int Port, SqlDatabase Database)
		{
			this.Port = Port;
			this.Database = Database;
		}

		public void Start()
		{
			Listener = new TcpListener(IPAddress.Loopback, Port);
			Listener.Start();
			Port = ((IPEndPoint)Listener.LocalEndpoint).Port;
			new Thread(() =>
			{
				try
				{
					while (true)
					{
						TcpClient Client = Listener.AcceptTcpClient();
						new Thread(() => Serve(Client)) { IsBackground = true }.Start();
					}
				}
				catch (Exception) { }
			}) { IsBackground = true }.Start();
		}

		public void Stop()
		{
			Listener.Stop();
		}

		private void Serve(TcpClient Client)
		{
			using (Client)
			{
				try
				{
					NetworkStream Stream = Client.GetStream();
					byte Type;
					byte[] Message;
					while ((Message = ReadMessage(Stream, out Type)) != null)
					{
						// Any login is accepted without checking the user name or password. A SQL
						// batch (type 0x01) and every other unlisted request get an empty DONE and
						// are not run. SQL Server authenticates the login and executes the batch
						// text.
						if (Type == 0x12) Send(Stream, PreLoginResponse());
						else if (Type == 0x10) Send(Stream, LoginResponse());
						else if (Type == 0x03) Send(Stream, Rpc(Message));
						else if (Type == 0x06) Send(Stream, Done(0xFD, 0x20, 0));
						else Send(Stream, Done(0xFD, 0, 0));
					}
				}
				catch (Exception) { }
			}
		}

		// A TDS message is one or more packets: 8-byte header (type, status, length big-endian,
		// spid, packet id, window), the last one has status bit 0 (end of message) set.
		private static byte[] ReadMessage(Stream Stream, out byte Type)
		{
			MemoryStream Message = new MemoryStream();
			byte Status;
			do
			{
				byte[] Header = ReadExact(Stream, 8);
				Type = Header == null ? (byte)0 : Header[0];
				if (Header == null) return null;
				Status = Header[1];
				byte[] Data = ReadExact(Stream, ((Header[2] << 8) | Header[3]) - 8);
				if (Data == null) return null;
				Message.Write(Data, 0, Data.Length);
			} while ((Status & 1) == 0);
			return Message.ToArray();
		}

		private static byte[] ReadExact(Stream Stream, int Length)
		{
			byte[] Buffer = new byte[Length];
			for (int Read = 0, n; Read < Length; Read += n)
			{
				n = Stream.Read(Buffer, Read, Length - Read);
				if (n <= 0) return null;
			}
			return Buffer;
		}

		private static void Send(Stream Stream, byte[] Data)
		{
			int Offset = 0;
			byte PacketId = 1;
			do
			{
				int Length = Math.Min(4088, Data.Length - Offset);
				byte[] Packet = new byte[Length + 8];
				Packet[0] = 0x04;
				Packet[1] = (byte)(Offset + Length >= Data.Length ? 1 : 0);
				Packet[2] = (byte)((Length + 8) >> 8);
				Packet[3] = (byte)(Length + 8);
				Packet[6] = PacketId++;
				Array.Copy(Data, Offset, Packet, 8, Length);
				Stream.Write(Packet, 0, Packet.Length);
				Offset += Length;
			} while (Offset < Data.Length);
		}

		private static byte[] PreLoginResponse()
		{
			// Options VERSION, ENCRYPTION (2 = not supported), INSTOPT, MARS (0 = off), each as
			// token, offset, length; then their data.
			byte[] Data = { 15, 0, 0x07, 0xD0, 0, 0, 0x02, 0x00, 0x00 };
			byte[][] Options = { new byte[] { 0, 6 }, new byte[] { 1, 1 }, new byte[] { 2, 1 }, new byte[] { 4, 1 } };
			MemoryStream Ms = new MemoryStream();
			int Offset = Options.Length * 5 + 1;
			foreach (byte[] Option in Options)
			{
				Ms.Write(new byte[] { Option[0], (byte)(Offset >> 8), (byte)Offset, 0, Option[1] }, 0, 5);
				Offset += Option[1];
			}
			Ms.WriteByte(0xFF);
			Ms.Write(Data, 0, Data.Length);
			return Ms.ToArray();
		}

		private static byte[] LoginResponse()
		{
			MemoryStream Ms = new MemoryStream();
			BinaryWriter W = new BinaryWriter(Ms);
			// ENVCHANGE database, ENVCHANGE collation (Latin1_General_CI_AS), LOGINACK (TDS 7.4), DONE
			byte[] Env = Concat(new byte[] { 1 }, BVarChar("FennoVan_Master"), BVarChar("master"));
			// The database change names fixed databases whatever the login asked for, whereas SQL
			// Server switches to the requested database or refuses the login.
			W.Write((byte)0xE3); W.Write((ushort)Env.Length); W.Write(Env);
			W.Write(new byte[] { 0xE3, 8, 0, 7, 5, 0x09, 0x04, 0xD0, 0x00, 0x34, 0 });
			byte[] Ack = Concat(new byte[] { 1, 0x74, 0x00, 0x00, 0x04 }, BVarChar("Microsoft SQL Server"), new byte[] { 15, 0, 0x07, 0xD0 });
			W.Write((byte)0xAD); W.Write((ushort)Ack.Length); W.Write(Ack);
			W.Write(Done(0xFD, 0, 0));
			return Ms.ToArray();
		}

		// RPC request: ALL_HEADERS, procedure name (US_VARCHAR), option flags, then each
		// parameter as name (B_VARCHAR), status flags, TYPE_INFO and value.
		private byte[] Rpc(byte[] Msg)
		{
			int p = BitConverter.ToInt32(Msg, 0);
			int NameLength = BitConverter.ToUInt16(Msg, p);
			p += 2;
			string Procedure = Encoding.Unicode.GetString(Msg, p, NameLength * 2);
			p += NameLength * 2 + 2;
			Dictionary<string, object> Parameters = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
			while (p < Msg.Length)
			{
				int Length = Msg[p++];
				string Name = Encoding.Unicode.GetString(Msg, p, Length * 2);
				p += Length * 2 + 1;
				Parameters[Name.TrimStart('@')] = ReadValue(Msg, ref p);
			}

			MemoryStream Ms = new MemoryStream();
			BinaryWriter W = new BinaryWriter(Ms);
			SqlDatabase.Result Result;
			try
			{
				Result = Database.Execute(Procedure, Parameters);
			}
			catch (Exception Ex)
			{
				// Every failure from Execute goes out as user error 50000, severity 16, state 1.
				// This includes a missing parameter or a bad cast. SQL Server gives each error its
				// own number, such as 201 for a parameter that was not supplied.
				byte[] Error = Concat(BitConverter.GetBytes(50000), new byte[] { 1, 16 }, UsVarChar(Ex.Message), BVarChar("SqlStandIn"), BVarChar(Procedure), BitConverter.GetBytes(1));
				W.Write((byte)0xAA); W.Write((ushort)Error.Length); W.Write(Error);
				W.Write(Done(0xFE, 0x02, 0));
				return Ms.ToArray();
			}
			if (Result.Columns != null)
			{
				W.Write((byte)0x81); W.Write((ushort)Result.Columns.Length);
				for (int i = 0; i < Result.Columns.Length; i++)
				{
					W.Write(0); W.Write((ushort)1);
					Type ColumnType = Result.Types[i];
					// varbinary(max), nvarchar(max) with the login's collation, GUIDN or INTN.
					if (ColumnType == typeof(byte[])) { W.Write((byte)0xA5); W.Write((ushort)0xFFFF); }
					else if (ColumnType == typeof(string)) { W.Write((byte)0xE7); W.Write((ushort)0xFFFF); W.Write(new byte[] { 0x09, 0x04, 0xD0, 0x00, 0x34 }); }
					else { W.Write((byte)(ColumnType == typeof(Guid) ? 0x24 : 0x26)); W.Write((byte)SizeOf(ColumnType)); }
					W.Write(BVarChar(Result.Columns[i]));
				}
				foreach (object[] Row in Result.Rows)
				{
					W.Write((byte)0xD1);
					foreach (object Value in Row)
					{
						if (Value is byte[] || Value is string)
						{
							// A (max) value goes as one chunk: total length, chunk length, data, 0.
							byte[] Bytes = Value as byte[] ?? Encoding.Unicode.GetBytes((string)Value);
							W.Write((long)Bytes.Length);
							if (Bytes.Length > 0) { W.Write(Bytes.Length); W.Write(Bytes); }
							W.Write(0);
						}
						else if (Value is Guid G) { W.Write((byte)16); W.Write(G.ToByteArray()); }
						else if (Value is byte B) { W.Write((byte)1); W.Write(B); }
						else if (Value is int I) { W.Write((byte)4); W.Write(I); }
						else { W.Write((byte)8); W.Write(Convert.ToInt64(Value)); }
					}
				}
				W.Write(Done(0xFF, 0x11, Result.Rows.Count));
			}
			// Execute never sets ReturnStatus, so this is 0 for every call, whereas SQL Server
			// returns the procedure's RETURN value.
			W.Write((byte)0x79); W.Write(Result.ReturnStatus);
			W.Write(Done(0xFE, (ushort)(Result.Columns == null ? 0x10 : 0), Result.RowsAffected));
			return Ms.ToArray();
		}

		private static int SizeOf(Type ColumnType)
		{
			return ColumnType == typeof(byte) ? 1 : ColumnType == typeof(int) ? 4 : ColumnType == typeof(Guid) ? 16 : 8;
		}

		private static object ReadValue(byte[] Msg, ref int p)
		{
			byte Type = Msg[p++];
			int Length;
			// Only these fixed-length types are parsed as such. Any other type, such as datetime
			// or decimal, falls through to the variable-length layout below and is misread,
			// whereas SQL Server accepts them as parameters.
			if (Type == 0x26 || Type == 0x68 || Type == 0x6D || Type == 0x24)
			{
				// INTN, BITN, FLTN, GUIDN: max length, then value length and value.
				p++;
				Length = Msg[p++];
				int Start = p;
				p += Length;
				if (Length == 0) return null;
				if (Type == 0x68) return Msg[Start] != 0;
				if (Type == 0x24) return new Guid(new ReadOnlySpan<byte>(Msg, Start, 16));
				if (Type == 0x6D) return Length == 4 ? (object)BitConverter.ToSingle(Msg, Start) : BitConverter.ToDouble(Msg, Start);
				switch (Length)
				{
					case 1: return Msg[Start];
					case 2: return BitConverter.ToInt16(Msg, Start);
					case 4: return BitConverter.ToInt32(Msg, Start);
					default: return BitConverter.ToInt64(Msg, Start);
				}
			}
			// BIGVARBINARY, BIGBINARY, BIGVARCHAR, BIGCHAR, NVARCHAR, NCHAR: max length (0xFFFF =
			// MAX, sent in chunks), collation for text, then length and data.
			bool IsText = Type == 0xA7 || Type == 0xAF || Type == 0xE7 || Type == 0xEF;
			int MaxLength = BitConverter.ToUInt16(Msg, p);
			p += 2 + (IsText ? 5 : 0);
			byte[] Data;
			if (MaxLength == 0xFFFF)
			{
				long Total = BitConverter.ToInt64(Msg, p);
				p += 8;
				if (Total == -1) return null;
				MemoryStream Chunks = new MemoryStream();
				while ((Length = BitConverter.ToInt32(Msg, p)) != 0)
				{
					Chunks.Write(Msg, p + 4, Length);
					p += 4 + Length;
				}
				p += 4;
				Data = Chunks.ToArray();
			}
			else
			{
				Length = BitConverter.ToUInt16(Msg, p);
				p += 2;
				if (Length == 0xFFFF) return null;
				Data = new byte[Length];
				Array.Copy(Msg, p, Data, 0, Length);
				p += Length;
			}
			if (Type == 0xE7 || Type == 0xEF) return Encoding.Unicode.GetString(Data);
			if (IsText) return Encoding.ASCII.GetString(Data);
			return Data;
		}

		private static byte[] Done(byte Token, ushort Status, long Count)
		{
			return Concat(new byte[] { Token }, BitConverter.GetBytes(Status), new byte[2], BitConverter.GetBytes(Count));
		}

		private static byte[] BVarChar(string Text)
		{
			return Concat(new byte[] { (byte)Text.Length }, Encoding.Unicode.GetBytes(Text));
		}

		private static byte[] UsVarChar(string Text)
		{
			return Concat(BitConverter.GetBytes((ushort)Text.Length), Encoding.Unicode.GetBytes(Text));
		}

		private static byte[] Concat(params byte[][] Parts)
		{
			MemoryStream Ms = new MemoryStream();
			foreach (byte[] Part in Parts) Ms.Write(Part, 0, Part.Length);
			return Ms.ToArray();
		}
	}
}
