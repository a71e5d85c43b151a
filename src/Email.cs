using System;
using System.IO;
using System.Net;
using System.Net.Mail;
using System.Threading.Tasks;

namespace FennoVan
{
	/// <summary>
	/// Sends the app's e-mails: SMTP from the no-reply account, or through the vendor's web server
	/// when AppBase.UseWebEmail is set. SendMail waits up to Storage's EmailTimeout and reports the
	/// outcome through static flags that all callers share.
	/// </summary>
	public static class Email
	{
		/// <summary>
		/// Callers set this before a send; a failed send clears it so that later background sends
		/// (notifications) are skipped until the user sends again.
		/// </summary>
		public static Boolean IsAvailable;
		public static Boolean IsSent;
		public static Boolean IsBusy;
		public static Boolean IsTimedOut;

		// The send in progress; a mail handed in while it runs is sent after it.
		private static Task Sending = Task.CompletedTask;
		private static readonly Object SendingLock = new Object();

		public static void Initialize()
		{
			IsAvailable = true;
			IsSent = false;
			IsBusy = false;
			IsTimedOut = false;
		}

		/// <summary>
		/// Empty when the stored address is valid and validated, else the message to show.
		/// </summary>
		public static String GetValidationMessage()
		{
			String Address = AppData.Storage.Data.EmailAddress;
			if (Address == "")
				return Language.Base.Alert_EnterEmailAddress;

			// Same rule as the Settings page: a parsable address whose host has a dot inside it.
			try
			{
				MailAddress Check = new MailAddress(Address);
				Int32 Index = Check.Host.IndexOf(".");
				if (Index < 0 || Index == Check.Host.Length - 1)
					return Language.Base.Settings_EmailAddressError;
			}
			catch
			{
				return Language.Base.Settings_EmailAddressError;
			}

			if (!AppData.Storage.Data.EmailAddressValidated)
				return Language.Base.Alert_ValidateEmailAddress;

			return "";
		}

		/// <summary>
		/// The other version's notice: its send options (flags, attachment) have no counterpart
		/// here, so it is logged and mailed to the owner as Helper.SendNotification does.
		/// </summary>
		public static Task SendNotification(String Message, Exception ex, params object[] Options)
		{
			return Task.Run(() => Helper.SendNotification(Message, ex));
		}

		/// <summary>
		/// Logs the exception to the exception file and mails it (Helper.SendException).
		/// </summary>
		public static Task SendException(String Message, Exception ex, params object[] Options)
		{
			Helper.LogException(Message, ex);
			return Task.Run(() => Helper.SendException());
		}

		/// <summary>
		/// The alert text for the last send: sent, busy, timed out or failed.
		/// </summary>
		public static String AlertMessage
		{
			get
			{
				if (IsSent)
					return Language.Base.Alert_EmailSuccess;
				if (IsBusy)
					return Language.Base.Alert_EmailIsBusy;
				if (IsTimedOut)
					return Language.Base.Alert_EmailTimedOut;
				return Language.Base.Alert_EmailFailed;
			}
		}

		public static void SendMail(String To, String From, String Subject, String Body)
		{
			SendMail(To, "", "", From, Subject, Body, "");
		}

		/// <summary>
		/// An empty To goes to support; a From is set as the reply address, the mail itself comes
		/// from the no-reply account. AttachmentPath may be empty.
		/// </summary>
		public static void SendMail(String To, String Cc, String Bcc, String From, String Subject, String Body, String AttachmentPath)
		{
			SendMail(To, Cc, Bcc, From, Subject, Body, AttachmentPath == "" ? new String[0] : new String[] { AttachmentPath });
		}

		private static void SendMail(String To, String Cc, String Bcc, String From, String Subject, String Body, String[] AttachmentPaths)
		{
			IsSent = false;
			IsTimedOut = false;
			IsBusy = false;

			if (!IsAvailable)
				return;

			if (To == "")
				To = Const.AppSupportEmail;

			Int32 Timeout = AppData.Storage.Data.EmailTimeout * 1000;

			if (AppBase.UseWebEmail)
			{
				if (!Web.SendEmail(To, Cc, Bcc, From, Subject, Body))
					return;
				Task WebSend = Task.Run(() => { while (!Web.EmailComplete) System.Threading.Thread.Sleep(50); });
				if (!WebSend.Wait(Timeout))
					IsTimedOut = true;
				else
					IsSent = Web.ErrorCode == HttpStatusCode.OK;
				return;
			}

			Task<Boolean> Send;
			lock (SendingLock)
			{
				IsBusy = !Sending.IsCompleted;
				Send = Sending.ContinueWith(t => Send_Mail(To, Cc, Bcc, From, Subject, Body, AttachmentPaths, Timeout)).Unwrap();
				Sending = Send;
			}

			// A busy mail waits its turn and is sent after the current one.
			if (IsBusy)
				return;

			if (!Send.Wait(Timeout))
				IsTimedOut = true;
			else
				IsSent = Send.Result;
		}

		private static async Task<Boolean> Send_Mail(String To, String Cc, String Bcc, String From, String Subject, String Body, String[] AttachmentPaths, Int32 Timeout)
		{
			try
			{
				using (MailMessage Message = new MailMessage())
				using (SmtpClient Client = new SmtpClient(AppData.Storage.Data.EmailServer, AppData.Storage.Data.EmailPort))
				{
					Message.From = new MailAddress(Const.AppNoReplyEmail, AppData.Title);
					Message.To.Add(To);
					if (Cc != "")
						Message.CC.Add(Cc);
					if (Bcc != "")
						Message.Bcc.Add(Bcc);
					if (From != "")
						Message.ReplyToList.Add(From);
					Message.Subject = Subject;
					Message.Body = Body;
					foreach (String AttachmentPath in AttachmentPaths)
						Message.Attachments.Add(new Attachment(AttachmentPath));

					Client.EnableSsl = AppData.Storage.Data.EmailSsl;
					Client.Credentials = new NetworkCredential(Const.AppNoReplyEmail, Const.AppPassword);
					Client.Timeout = Timeout;
					await Client.SendMailAsync(Message);
				}
				return true;
			}
			catch (Exception e)
			{
				IsAvailable = false;
				Helper.LogMessage("Email SendMail", e);
				return false;
			}
		}

		/// <summary>
		/// As SendNotification(Message, ex, Options), for a notice with no exception.
		/// </summary>
		public static Task SendNotification(String Message, params object[] Options)
		{
			return Task.Run(() => Helper.SendNotification(Message));
		}

		/// <summary>
		/// As SendMail, with the files Attachments names. ShowUI marks a mail the user sends, which
		/// is tried even after a failed send, as the pages' own sends are.
		/// </summary>
		public static Task SendMail(String To, String From, String Subject, String Body, System.Collections.ArrayList Attachments, Boolean ShowUI)
		{
			if (ShowUI)
				IsAvailable = true;
			return Task.Run(() => SendMail(To, "", "", From, Subject, Body, (String[])Attachments.ToArray(typeof(String))));
		}
	}
}
