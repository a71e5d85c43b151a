/*
 * Builds binary payloads of length-prefixed UTF-8 strings, one for a device registration and one
 * for email, and posts them to pages under the configured web base URL. Each send runs on a new
 * background thread, so Register and SendEmail return true once the thread has started, not when
 * the server answers. The outcome is reported through shared static state: EmailComplete turns
 * true when the worker ends, and ErrorCode, ErrorDescription and ErrorHostURL hold any failure.
 * Callers clear that state first, as SendEmail does through ClearError, then poll EmailComplete
 * before reading the error fields; a failed post also sets Email.IsAvailable to false, which
 * blocks later sends.
 */
using System;
using System.Net;
using System.IO;
using System.Text;

namespace FennoVan
{
    public class Web
    {

        /// <summary>
        /// Cast to a byte as the first byte of a registration payload, so the member order fixes
        /// the ids the server receives: Other is 0 and ElectronicLogs is 5.
        /// </summary>
        public enum Applications
        {
            Other,
            API,
            Trucks,
            Service,
            FireFighters,
            ElectronicLogs
        }
        /// <summary>
        /// Set per instance by the constructor; every other field in the class is static and shared
        /// by all instances.
        /// </summary>
        private Applications RegisterApplication;

        /// <summary>
        /// Written by SendEmail and by the worker thread, and read by callers once EmailComplete is
        /// true; OK with empty texts means no failure is recorded.
        /// </summary>
        public static HttpStatusCode ErrorCode = HttpStatusCode.OK;
        public static string ErrorDescription = "";
        public static string ErrorHostURL = "";

        public Web()
        {
            RegisterApplication = Applications.Other;
        }
        public Web(Applications Application)
        {
            RegisterApplication = Application;
        }

        #region Register
        /// <summary>
        /// Returns true once the post thread has started, and false, after logging, only when
        /// building the payload throws; the server result arrives later through the static fields.
        /// It does not call ClearError, so EmailComplete and old error text carry over until the
        /// worker ends.
        /// </summary>
        public bool Register( bool IsDemoUser) {

            try
            {
                byte[] Data = new byte[0];

                string HostURL = AppData.Storage.Data.WebURL + "Register.aspx";

                // The version needs at least two dot-separated parts, each read by byte.Parse
                // below. "2.7" gives major 2 and minor 7, while a one-part version or a part above
                // 255 throws and makes Register return false.
                var Temp = AppData.Version.Split('.');

                // Used to account for size of zero length strings that have a 2 byte length (used in AddString() function
                int Size = Temp.Length;
                // Size counts string lengths in chars plus 2 per length prefix as a first
                // estimate; AddString grows the array whenever the UTF-8 bytes need more, so
                // non-ASCII text still fits.
                Size += Adapter.SerialNo.Length + Adapter.FWVersion.Length + Adapter.HWVersion.Length;
                Size += AppData.Device.Make.Length + 2 + AppData.Device.Model.Length + 2 + AppData.Device.Version.Length + 2;
                Size += AppData.Owner.Name.Length + 2 + AppData.Owner.PhoneNo.Length + 2 + AppData.Storage.Data.EmailAddress.Length + 2;
                // In the demo branch, 1 + 24 = 25 bytes covers the eight fields written below:
                // "Demo User" takes 9 + 2 bytes, and each of the seven empty strings takes only
                // its 2-byte prefix.
                if ( IsDemoUser ) {
                    // Demo User
                    Size += 1 + 24;
                } else {
                    Size += 1 + Truck.VIN.Length + 2 + Truck.CabBody.Make.Length + 2 + Truck.CabBody.Model.Length + 2 + Truck.CabBody.SerialNo.Length + 2;
                    Size += Truck.Engine.Make.Length + 2 + Truck.Engine.Model.Length + 2 + Truck.Transmission.Make.Length + 2 + Truck.Transmission.Model.Length + 2;
                }
                Data = new byte[Size];

                // Fixed header: byte 0 holds the application id, bytes 1 and 2 the version, 3 to 7
                // the serial number, 8 and 9 the firmware version, and 10 and 11 the hardware
                // version. Array.Copy throws if an adapter array is shorter than its slot.
                Data[0] = (byte)RegisterApplication;    // Application Id
                Data[1] = byte.Parse(Temp[0]);          // Version major
                Data[2] = byte.Parse(Temp[1]);          // Version minor
                Array.Copy(Adapter.SerialNo, 0, Data, 3, 5);
                Array.Copy(Adapter.FWVersion, 0, Data, 8, 2);
                Array.Copy(Adapter.HWVersion, 0, Data, 10, 2);

                // Strings start after the 12-byte header and DP moves past each one, so the order
                // of these calls is the field order the server reads.
                int DP = 12;
                AddString(AppData.Device.Make, ref Data, ref DP);
                AddString(AppData.Device.Model, ref Data, ref DP);
                AddString(AppData.Device.Version, ref Data, ref DP);

                AddString(AppData.Owner.Name, ref Data, ref DP);
                AddString(AppData.Owner.PhoneNo, ref Data, ref DP);
                AddString(AppData.Storage.Data.EmailAddress, ref Data, ref DP);

                // Writes eight fields like the truck branch, with "Demo User" in the VIN position,
                // so the payload layout stays the same.
                if ( IsDemoUser) {
                    AddString("Demo User", ref Data, ref DP);
                    AddString("", ref Data, ref DP);
                    AddString("", ref Data, ref DP);
                    AddString("", ref Data, ref DP);
                    AddString("", ref Data, ref DP );

                    AddString("", ref Data, ref DP);
                    AddString("", ref Data, ref DP);
                    AddString("", ref Data, ref DP);
                } else {
                    AddString(Truck.VIN, ref Data, ref DP );
                    AddString(Truck.CabBody.Make ,ref Data, ref DP );
                    AddString(Truck.CabBody.Model ,ref Data, ref DP );
                    AddString(Truck.CabBody.SerialNo ,ref Data, ref DP );

                    AddString(Truck.Engine.Make, ref Data, ref DP);
                    AddString(Truck.Engine.Model, ref Data, ref DP);
                    AddString(Truck.Transmission.Make, ref Data, ref DP);
                    AddString(Truck.Transmission.Model, ref Data, ref DP);
                }

                StartSendURLThread( HostURL, Data );
                return true;
            }
            catch ( Exception e) {
                Helper.LogMessage( "Web Register", e );
                return false;
            }

        }
        #endregion

        #region Email
        /// <summary>
        /// Also sets EmailComplete to false, so a caller polling it waits for the next worker to
        /// finish instead of seeing the previous result.
        /// </summary>
        public static void ClearError() {
            EmailComplete = false;
            ErrorDescription = "";
            ErrorHostURL = "";
            ErrorCode = HttpStatusCode.OK;
        }
        /// <summary>
        /// Sends to the built-in default recipient with empty Cc, Bcc and From.
        /// </summary>
        public static bool SendEmail( string Subject, string Body) {
            return SendEmail( "support@vendor.example", "", "", "", Subject, Body );
        }
        public static bool SendEmail( string To , string Subject, string Body ) {
            return SendEmail( To, "", "", "", Subject, Body );
        }
        public static bool SendEmail( string To, string Cc, string Bcc, string From, string Subject, string Body ) {

            try {
                ClearError();
                // With no network the send is refused before any payload is built: ErrorCode
                // becomes 404 and no thread starts.
                if ( ! Email.IsAvailable ) {
                    ErrorCode = HttpStatusCode.NotFound;  // 404
                    ErrorDescription = "Network is not available.";
                    return false;
                }

                byte[] Data = new byte[0];
                string HostURL = AppData.Storage.Data.WebURL + "email.aspx";

                int Size = 0;
                // Six strings, each taking its length plus a 2-byte prefix; a null argument throws
                // here and ends in the catch below with code 303.
                Size += To.Length + 2 + Cc.Length + 2 + Bcc.Length + 2 + From.Length + 2 + Subject.Length + 2 + Body.Length + 2;
                Data = new byte[Size];

                int DP = 0;
                AddString(To, ref Data, ref DP);
                AddString(Cc, ref Data, ref DP);
                AddString(Bcc, ref Data, ref DP);
                AddString(From, ref Data, ref DP);
                AddString(Subject, ref Data, ref DP);
                AddString(Body, ref Data, ref DP);

                StartSendURLThread( HostURL, Data );
                return true;

            }
            catch ( Exception e ) {
                Helper.LogMessage( "Web SendEmail", e);
                ErrorCode = HttpStatusCode.SeeOther;  // 303
                ErrorDescription = "Exception - " + e.Message;
                return false;
            }

        }

        /// <summary>
        /// Starts a thread to send a message via a POST to a web server.
        /// </summary>
        private static void StartSendURLThread( string HostURL, byte[] Content ) {

            // Checked again because availability can change after the caller's check; returning
            // here marks the send complete without setting any error.
            if ( ! Email.IsAvailable ) {
                EmailComplete = true;
                return;
            }

            // Each call replaces the static thread reference; an earlier thread keeps running and
            // still writes the shared completion and error fields.
            SendURLThread = new System.Threading.Thread( SendURL );
            SendURLParms Parms;
            Parms.HostURL = HostURL;
            Parms.Content = Content;
            SendURLThread.Start( Parms );

            return;
        }

        /// <summary>
        /// Bundles both arguments because Thread.Start passes a single object; SendURL unboxes it
        /// back to this struct.
        /// </summary>
        private struct SendURLParms
        {
            public string HostURL;
            public byte[] Content;
        }

        public static bool EmailComplete = false;
        private static System.Threading.Thread SendURLThread;
        /// <summary>
        /// Sends message via a POST.
        /// </summary>
        /// <param name="Parms">Host URL and content to send.</param>
        private static void SendURL( object Parms ) {

            try {

                if (!Email.IsAvailable) {
                    EmailComplete = true;
                    return;
                }

                var T_HostURL = ((SendURLParms)Parms).HostURL;
                var T_Content = ((SendURLParms)Parms).Content;

                // ErrorCount starts at 1 and is forced to 0 after any attempt that does not
                // return, so the loop makes exactly one attempt.
                short ErrorCount = 1;
                byte[] Data;
                Stream s = null;
                WebResponse wr = null;
                string ER_Error = "";
                // 306 marks that no response has been received; the catch uses it to tell a
                // failure before any response from one after a status was read.
                HttpStatusCode ER_Status = HttpStatusCode.Unused;   // 306
                while (ErrorCount > 0) {
                    try {
                        // Create a WebRequest object
                        var Params = WebRequest.Create(T_HostURL);
                        Params.Method = "POST";
                        Params.ContentType = "application/octet-stream";
                        // EmailTimeout is in seconds and WebRequest.Timeout in milliseconds, so 30
                        // becomes 30000.
                        Params.Timeout = AppData.Storage.Data.EmailTimeout * 1000;

                        // Convert the text to a byte array and set the length
                        Data = Helper.BytesToUTF8(T_Content);
                        Params.ContentLength = Data.Length;

                        // Get a stream to write the data to
                        s = Params.GetRequestStream();

                        // Write the data
                        s.Write(Data, 0, Data.Length);

                        // Get the response
                        wr = Params.GetResponse();


                        ER_Status = ((HttpWebResponse)wr).StatusCode;
                        // Only status 200 counts as success. The reply body is read into a buffer
                        // sized by ContentLength, which is 0 when the length is unknown (-1), and
                        // is not used afterwards.
                        if (ER_Status == HttpStatusCode.OK) {
                            // Get a stream to read the results
                            s = wr.GetResponseStream();

                            // Read the results
                            Data = new byte[Math.Max(wr.ContentLength, 0)];
                            s.Read(Data, 0, Data.Length);

                            // Close everything
                            s.Close();
                            wr.Close();

                            EmailComplete = true;
                            return;
                        } else {
                            // A non-200 status that did not throw falls through to the failure
                            // reporting below, with ER_Status set to that status and an empty
                            // description.
                            --ErrorCount;

                            // Close everything
                            { s.Close(); }
                            { wr.Close(); }
                        }

                    } catch (Exception e) {
                        if (s != null) {
                            s.Close();
                        }
                        if (wr != null) {
                            wr.Close();
                        }
                        // For an exception before any response, 303 is reported with the exception
                        // text; an exception after a status was read keeps that status and appends
                        // its message.
                        if (ER_Status == HttpStatusCode.Unused) { // 306
                            ER_Status = HttpStatusCode.SeeOther;    // 303
                            ER_Error = e.Message;
                        } else {
                            ER_Error = ER_Error + "\r\n\r\n" + e.Message;
                        }
                    }
                    ErrorCount = 0;
                    // Any failure marks email unavailable. While it stays false, every SendEmail
                    // returns false with 404 and StartSendURLThread skips posting.
                    Email.IsAvailable = false;

                    // The error fields are written from this worker thread, before EmailComplete
                    // becomes true at the end.
                    ErrorCode = ER_Status;
                    ErrorHostURL = T_HostURL;
                    ErrorDescription = ER_Error;

                    Helper.LogMessage("Web SendURL - Unable to send email. Status Code=" + ER_Status + ", HostURL=" + T_HostURL + ", Description=" + ER_Error);
                }
            } catch ( Exception e ) {
                Helper.LogMessage( "Web SendURL", e );
            }
            // Reached after every failure path, including the outer catch, so EmailComplete ends
            // true whether or not the post succeeded.
            EmailComplete = true;
        }
        #endregion

        #region Common

        /// <summary>
        /// Adds string to a buffer.
        /// </summary>
        private static void AddString(string Data, ref byte[] DataArray, ref int DataPtr) {
            // Writes a 2-byte length, then the UTF-8 bytes. "Demo User" gives length 9 and 11
            // bytes in all, and DP moves on by 11; an empty string writes only the zero prefix.
            byte[] Result = Encoding.UTF8.GetBytes( Data );

            // Grows the array when the caller's size estimate was short, which is why the buffer
            // is passed by ref.
            if (DataPtr + Result.Length + 2 > DataArray.Length) {
                Array.Resize(ref DataArray, DataPtr + Result.Length + 2);
            }

            // The length is cast to short and written with BitConverter, so its byte order is the
            // platform's.
            Array.Copy(BitConverter.GetBytes((short)Result.Length), 0, DataArray, DataPtr, 2);
            if (Result.Length != 0) {
                Array.Copy(Result, 0, DataArray, DataPtr + 2, Result.Length);
            }

            DataPtr = DataPtr + Result.Length + 2;
        }
        #endregion
    }
}
