// Stand-in for the vendor's web server that the app's Web class posts to (Register.aspx and
// email.aspx): an HTTP server on 127.0.0.1 that decodes the posted records (bytes sent as chars of
// a UTF-8 text, then 2-byte length-prefixed UTF-8 strings, layouts as Web.cs builds them), keeps
// them in memory and answers 200 OK.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;

namespace Stubs.Servers
{
	public partial class WebServer : HttpStandIn
	{
		public readonly List<Dictionary<string, string>> Registrations = new List<Dictionary<string, string>>();
		public readonly List<Dictionary<string, string>> Emails = new List<Dictionary<string, string>>();

		private static readonly string[] RegisterFields = { "DeviceMake", "DeviceModel", "DeviceVersion", "OwnerName", "OwnerPhoneNo", "EmailAddress", "VIN", "CabMake", "CabModel", "CabSerialNo", "EngineMake", "EngineModel", "TransmissionMake", "TransmissionModel" };
		private static readonly string[] EmailFields = { "To", "Cc", "Bcc", "From", "Subject", "Body" };

		public WebServer(int Port) : base(Port)
		{
		}

		protected override void Serve(HttpListenerContext Context)
		{
			try
			{
				byte[] Posted;
				using (MemoryStream Buffer = new MemoryStream())
				{
					Context.Request.InputStream.CopyTo(Buffer);
					Posted = Buffer.ToArray();
				}
				// Web sends each byte as the char of the same code, UTF-8 encoded.
				string Chars = Encoding.UTF8.GetString(Posted);
				byte[] Data = new byte[Chars.Length];
				for (int i = 0; i < Chars.Length; i++)
					Data[i] = (byte)Chars[i];

				string Page = Context.Request.Url.AbsolutePath.ToLowerInvariant();
				if (Page.EndsWith("/register.aspx"))
					Store(Registrations, Register(Data));
				else if (Page.EndsWith("/email.aspx"))
					Store(Emails, Fields(Data, 0, EmailFields, new Dictionary<string, string>()));
				else
				{
					Answer(Context, 404, "text/plain", "Not Found");
					return;
				}
				Answer(Context, 200, "text/plain", "OK");
			}
			catch (Exception Ex)
			{
				Answer(Context, 500, "text/plain", Ex.Message);
			}
		}

		private void Store(List<Dictionary<string, string>> List, Dictionary<string, string> Record)
		{
			lock (List)
				List.Add(Record);
		}

		// Header: application id, version major and minor, 5 serial, 2 firmware, 2 hardware bytes.
		private static Dictionary<string, string> Register(byte[] Data)
		{
			Dictionary<string, string> Record = new Dictionary<string, string>();
			Record["Application"] = Data[0].ToString();
			Record["Version"] = Data[1] + "." + Data[2];
			Record["SerialNo"] = Convert.ToHexString(Data, 3, 5);
			Record["FWVersion"] = Data[8] + "." + Data[9];
			Record["HWVersion"] = Data[10] + "." + Data[11];
			return Fields(Data, 12, RegisterFields, Record);
		}

		private static Dictionary<string, string> Fields(byte[] Data, int Position, string[] Names, Dictionary<string, string> Record)
		{
			foreach (string Name in Names)
			{
				int Length = BitConverter.ToInt16(Data, Position);
				Record[Name] = Encoding.UTF8.GetString(Data, Position + 2, Length);
				Position += Length + 2;
			}
			return Record;
		}
	}
}
