/*
 * Carries the program's comm traffic through SQL Server stored procedures instead of a direct
 * link, keyed by the adapter serial number. SendData frames a payload and inserts it with
 * AddServerPidData. GetData, throttled by DataRetrieveInterval, takes one row from
 * GetClientPidData, deletes that row, and queues its bytes in the base class before reading that
 * queue. Connect clears remote data first, and every failure path disconnects and raises a system
 * error.
 */
using System;
using System.Data.SqlClient;
using System.IO;
using System.Threading;

namespace FennoVan
{
	public class CommClient : CommBase
	{
		public delegate void RemoteHandler(EventIds EventId);
		public bool IsRemoting = false;

		private event CommHandler CommHandlerEvent;
		RemoteHandler HandleRemoteMessage;
		private long DelayTime;
		private int DataRetrieveInterval = 200;
		private long DefaultTimeoutValue = 30000L;

		/// <summary>
		/// Routes base-class comm events straight to the supplied handler. IgnoreTimeout is set
		/// after BaseComm, which receives the 30000 timeout value.
		/// </summary>
		public CommClient(RemoteHandler HandleRemoteEvent)
		{
			this.HandleRemoteMessage = HandleRemoteEvent;
			this.CommHandlerEvent += new CommHandler(CommEventHandler);
			BaseComm(CommHandlerEvent, DefaultTimeoutValue);
			this.IgnoreTimeout = true;
		}

		private void CommEventHandler(EventIds EventId)
		{
			HandleRemoteMessage(EventId);
		}

		public override bool Connect()
		{
			try
			{
				if (!ClearPidData()) throw new Exception("Error Clearing Client PidData");
				this.IsRemoting = true;
				this.State = CommStates.Connected;
				return true;
			}
			catch (Exception Ex)
			{
				Disconnect();
				RaiseSystemError("CommClient Connect.", Ex);
				return false;
			}
		}
		/// <summary>
		/// State is set before clearing, so a failing ClearPidData, which calls Disconnect again,
		/// finds the client already disconnected and does not clear a second time.
		/// </summary>
		public override void Disconnect()
		{
			bool WasConnected = IsConnected;
			State = CommStates.NotConnected;
			if (WasConnected) ClearPidData();
		}

		/// <summary>
		/// The frame holds two length bytes (high byte first), their XOR, the payload, and a
		/// checksum that Helper.CalcChecksum computes over the payload from offset 3. Example: a
		/// 300-byte payload gives 0x01, 0x2C, 0x2D, the payload at 3 to 302 and the checksum at
		/// 303, 304 bytes in all. A lone 255 byte is dropped without being sent.
		/// </summary>
		public virtual void SendData(byte[] DataBuffer)
		{
			try
			{
				if (this.IsConnected == false) return;
				if (DataBuffer.Length == 1 && DataBuffer[0] == 255) return;
				int DataLength = DataBuffer.Length;
				byte[] MessageBuffer = new byte[DataLength + 4];
				MessageBuffer[0] = (byte)(DataLength >> 8);
				MessageBuffer[1] = (byte)(DataLength & 255);
				MessageBuffer[2] = (byte)(MessageBuffer[0] ^ MessageBuffer[1]);
				Array.Copy(DataBuffer, 0, MessageBuffer, 3, DataBuffer.Length);
				byte Checksum = Helper.CalcChecksum(MessageBuffer, 3, DataLength);
				MessageBuffer[MessageBuffer.Length - 1] = Checksum;
				if (!AddPidData(MessageBuffer)) throw new Exception("Error Sending Server PidData");
			}
			catch (Exception Ex)
			{
				Disconnect();
				RaiseSystemError("CommClient SendData", Ex);
			}
		}

		/// <summary>
		/// Returns an empty array when disconnected or when polled before Helper.TimeDiff reports
		/// DataRetrieveInterval has passed. It returns null after any failure, which also
		/// disconnects.
		/// </summary>
		public override byte[] GetData()
		{
			byte[] newBuffer = new byte[0];
			try
			{
				if (IsConnected)
				{
					if (Helper.TimeDiff(DelayTime) < DataRetrieveInterval) return newBuffer;
					DelayTime = DateTime.Now.Ticks;
					newBuffer = GetPidData();
					if (newBuffer == null) throw new Exception("Error Retrieving Client PidData");
					if (newBuffer != null && newBuffer.Length > 0)
					{
						// base.GetData reads CommBase's receive queue, so the fetched row is
						// queued there first; with no rows it reads what is still queued.
						QueueData(newBuffer);
					}
					newBuffer = base.GetData();
					if (newBuffer == null)
					{
						Disconnect();
						this.RaiseSystemError(this.ErrorMessage, this.ErrorException);
					}
				}
				return newBuffer;
			}
			catch (Exception Ex)
			{
				Disconnect();
				RaiseSystemError("CommClient GetData", Ex);
				return null;
			}
		}

		private bool ClearPidData()
		{
			try
			{
				return Helper.ClearRemoteData();
			}
			catch (Exception Ex)
			{
				Disconnect();
				RaiseSystemError("CommClient ClearPidData", Ex);
				return false;
			}
		}

		/// <summary>
		/// Opens its own connection with MultipleActiveResultSets appended instead of using
		/// Helper.OpenDatabase, and closes it on both success and failure.
		/// </summary>
		public bool AddPidData(byte[] PidData)
		{
			SqlConnection Conn = null;
			try
			{
				Conn = new SqlConnection(AppBase.DBConnectionString + "; MultipleActiveResultSets=true");
				Conn.Open();

				SqlCommand Cmd = new SqlCommand("[AddServerPidData]", Conn);

				Cmd.CommandType = System.Data.CommandType.StoredProcedure;
				Cmd.Parameters.Clear();
				Cmd.Parameters.Add("@SerialNo", System.Data.SqlDbType.BigInt).Value = Adapter.iSerialNumber;
				Cmd.Parameters.Add("@PidData", System.Data.SqlDbType.VarBinary, PidData.Length).Value = PidData;
				Cmd.ExecuteNonQuery();
				Conn.Close();
				return true;
			}
			catch (Exception Ex)
			{
				if (Conn != null) Conn.Close();
				Disconnect();
				RaiseSystemError("CommClient AddPidData", Ex);
				return false;
			}
		}
		/// <summary>
		/// Takes the first returned row, with the sequence number in column 0 and the bytes in
		/// column 1, then deletes that row by SeqNo. With no rows, SeqNo stays -1, the delete is
		/// skipped and an empty array is returned; null means failure.
		/// </summary>
		private byte[] GetPidData()
		{
			SqlConnection Conn = null;
			SqlCommand Cmd;
			SqlDataReader reader = null;

			int SeqNo = -1;
			byte[] PidData = new byte[] { };
			try
			{
				Conn = Helper.OpenDatabase();
				if (Conn == null) return null;
				Cmd = new SqlCommand("GetClientPidData", Conn);
				Cmd.CommandType = System.Data.CommandType.StoredProcedure;
				Cmd.Parameters.Clear();
				Cmd.Parameters.Add("@SerialNo", System.Data.SqlDbType.BigInt).Value = Adapter.iSerialNumber;
				reader = Cmd.ExecuteReader();
				if (reader.HasRows)
				{
					reader.Read();
					SeqNo = reader.GetInt32(0);
					PidData = reader.GetSqlBytes(1).Buffer;
				}
				// The reader is closed before the delete command runs on the same connection.
				reader.Close();
				if (SeqNo >= 0)
				{
					Cmd = new SqlCommand("[DeleteClientPidData]", Conn);
					Cmd.CommandType = System.Data.CommandType.StoredProcedure;
					Cmd.Parameters.Clear();
					Cmd.Parameters.Add("@SerialNo", System.Data.SqlDbType.BigInt).Value = Adapter.iSerialNumber;
					Cmd.Parameters.Add("@SeqNo", System.Data.SqlDbType.Int).Value = SeqNo;
					Cmd.ExecuteNonQuery();
				}
				Cmd.Dispose();
				Conn.Close();
				return PidData;
			}
			catch (ThreadAbortException)
			{ return null; }
			catch (Exception Ex)
			{
				if (reader != null) reader.Close();
				if (Conn != null) Conn.Close();
				Disconnect();
				RaiseSystemError("CommClient GetPidData", Ex);
				return null;
			}
		}
	}
}
