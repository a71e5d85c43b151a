using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Text;
using System.Threading.Tasks;

namespace FennoVan
{
	/// <summary>
	/// The dash library on the vendor database: dashes users have uploaded, with their screenshot
	/// and user icons, listed a page of rows at a time and downloaded by Id. Every call opens the
	/// database as Helper.OpenDatabase does for the other stored procedures.
	/// </summary>
	public static class Database
	{
		public class DashesClass
		{
			public Guid Id;
			public string Name = "";
			public string EmailAddress = "";
			public string DeviceType = "";
			public string DeviceMake = "";
			public string DeviceModel = "";
			public string Notes = "";
			public byte[] Screenshot = new byte[0];
		}

		public class DashImageClass
		{
			public string FileName = "";
			public byte[] Image = new byte[0];
		}

		/// <summary>
		/// True while GetDashes reads rows; setting CancelDownload then stops it after the current
		/// row.
		/// </summary>
		public static bool IsDownloading;
		public static bool CancelDownload;

		// The same flag the other stored procedures clear when the database cannot be opened.
		public static bool IsAvailable
		{
			get { return AppData.Network.IsDBAvailable; }
		}

		/// <summary>
		/// Opens the database once, off the calling thread, so that IsAvailable is already false
		/// when it cannot be reached.
		/// </summary>
		public static async Task Initialize()
		{
			IsDownloading = false;
			CancelDownload = false;
			await Task.Run(() => Helper.OpenDatabase()?.Close());
		}

		public static int GetNofDashes()
		{
			int NofDashes = 0;
			Run("GetNofDashes", Command => NofDashes = (int)Command.ExecuteScalar());
			return NofDashes;
		}

		/// <summary>
		/// Rows StartRow to EndRow (from 1, newest first), EndRow cut to NofDashes. Returns null on
		/// failure and the rows read so far when cancelled.
		/// </summary>
		public static async Task<DashesClass[]> GetDashes(int StartRow, int EndRow, int NofDashes)
		{
			List<DashesClass> Dashes = new List<DashesClass>();
			IsDownloading = true;
			CancelDownload = false;
			bool IsRead = await Task.Run(() => Run("GetDashes", Command =>
			{
				using (SqlDataReader Reader = Command.ExecuteReader())
				{
					while (!CancelDownload && Reader.Read())
					{
						Dashes.Add(new DashesClass
						{
							Id = Reader.GetGuid(0),
							Name = Reader.GetString(1),
							EmailAddress = Reader.GetString(2),
							DeviceType = Reader.GetString(3),
							DeviceMake = Reader.GetString(4),
							DeviceModel = Reader.GetString(5),
							Notes = Reader.GetString(6),
							Screenshot = (byte[])Reader[7]
						});
					}
				}
			}, ("@StartRow", SqlDbType.Int, StartRow), ("@EndRow", SqlDbType.Int, Math.Min(EndRow, NofDashes))));
			IsDownloading = false;
			CancelDownload = false;
			return IsRead ? Dashes.ToArray() : null;
		}

		/// <summary>
		/// The dash file as it was uploaded (UTF-8). False when it cannot be read or the Id is
		/// not in the library.
		/// </summary>
		public static bool GetDash(Guid DashId, ref byte[] FileBytes)
		{
			string DashData = null;
			if (!Run("GetDash", Command => DashData = Command.ExecuteScalar() as string, ("@DashId", SqlDbType.UniqueIdentifier, DashId)) || DashData == null)
				return false;

			FileBytes = Encoding.UTF8.GetBytes(DashData);
			return true;
		}

		public static bool GetDashImages(Guid DashId, ref DashImageClass[] DashImages)
		{
			List<DashImageClass> Images = new List<DashImageClass>();
			if (!Run("GetDashImages", Command =>
			{
				using (SqlDataReader Reader = Command.ExecuteReader())
				{
					while (Reader.Read())
						Images.Add(new DashImageClass { FileName = Reader.GetString(0), Image = (byte[])Reader[1] });
				}
			}, ("@DashId", SqlDbType.UniqueIdentifier, DashId)))
				return false;

			DashImages = Images.ToArray();
			return true;
		}

		/// <summary>
		/// Adds the dash under this user's e-mail address and device, then each of its user icons.
		/// </summary>
		public static bool AddDash(string Name, string Notes, string XmlData, byte[] Screenshot, string ScreenshotExt, ArrayList DashImages)
		{
			Guid DashId = Guid.NewGuid();
			if (!Run("AddDash", Command => Command.ExecuteNonQuery(),
				("@DashId", SqlDbType.UniqueIdentifier, DashId),
				("@Name", SqlDbType.NVarChar, Name),
				("@Notes", SqlDbType.NVarChar, Notes),
				("@EmailAddress", SqlDbType.NVarChar, AppData.Storage.Data.EmailAddress),
				("@DeviceType", SqlDbType.NVarChar, AppData.Device.Type.ToString()),
				("@DeviceMake", SqlDbType.NVarChar, AppData.Device.Make),
				("@DeviceModel", SqlDbType.NVarChar, AppData.Device.Model),
				("@DashData", SqlDbType.NVarChar, XmlData),
				("@Screenshot", SqlDbType.VarBinary, Screenshot),
				("@ScreenshotExt", SqlDbType.NVarChar, ScreenshotExt)))
				return false;

			foreach (DashImageClass Image in DashImages)
			{
				if (!Run("AddDashImage", Command => Command.ExecuteNonQuery(),
					("@DashId", SqlDbType.UniqueIdentifier, DashId),
					("@FileName", SqlDbType.NVarChar, Image.FileName),
					("@Image", SqlDbType.VarBinary, Image.Image)))
					return false;
			}
			return true;
		}

		/// <summary>
		/// Removes this user's uploaded dashes of that name; false when none was removed.
		/// </summary>
		public static bool RemoveDash(string DashName)
		{
			int Removed = 0;
			return Run("RemoveDash", Command => Removed = (int)Command.ExecuteScalar(),
				("@Name", SqlDbType.NVarChar, DashName),
				("@EmailAddress", SqlDbType.NVarChar, AppData.Storage.Data.EmailAddress)) && Removed > 0;
		}

		// Runs one stored procedure with its parameters and hands the command to Execute. A
		// database that cannot be opened, or any error, gives false; errors are reported.
		private static bool Run(string Procedure, Action<SqlCommand> Execute, params (string Name, SqlDbType Type, object Value)[] Parameters)
		{
			SqlConnection Connection = null;
			try
			{
				Connection = Helper.OpenDatabase();
				if (Connection == null)
					return false;

				using (SqlCommand Command = new SqlCommand(Procedure, Connection))
				{
					Command.CommandType = CommandType.StoredProcedure;
					foreach (var Parameter in Parameters)
						Command.Parameters.Add(Parameter.Name, Parameter.Type).Value = Parameter.Value ?? DBNull.Value;
					Execute(Command);
				}
				return true;
			}
			catch (Exception Ex)
			{
				Helper.SendNotification("Database " + Procedure, Ex);
				return false;
			}
			finally
			{
				if (Connection != null)
					Connection.Close();
			}
		}
	}
}
