/*
 * Data-thread start/stop flags, the security and sniff commands, length-prefixed UTF-8 string
 * packing and the frame checksum used by SendData. Starting and stopping only toggle flags that
 * the loop in GetDataThreading reads. Strings travel in both directions as one length byte
 * followed by UTF-8 bytes.
 */
using System;
using System.Threading;
using System.Text;

namespace FennoVan
{
    public partial class CommData
    {
        /// <summary>
        /// The data thread already exists from the constructor; setting ThreadStarted lets its
        /// inner loop run.
        /// </summary>
        private void StartDataThread()
        {           
            ThreadStarted = true;
            Thread.Sleep(1);
        }

        /// <summary>
        /// Clearing ThreadStarted ends the inner loop after its current pass. The caller then polls
        /// ThreadStopped every 100 ms.
        /// </summary>
        private void StopDataThread()
        {
            if (ThreadStarted)
            {
                ThreadStarted = false;
                WaitForConnection = false;

                while (! ThreadStopped)
                    Thread.Sleep(100);
            }
        }

        /// <summary>
        /// Only firmware 3.4 and later get the SetSecurity command; older adapters are left alone.
        /// </summary>
        public virtual void SendSecurity()
        {
            if (! Adapter.IsFWVersion_3_4_Plus)
                return;

            byte[] Pids = GetSecurityPids(AppData.Storage.Data.UserName,
                                          AppData.Storage.Data.Password);
            Pids[0] = (byte)CommData.PIDCommands.SetSecurity;
            SendData(Pids);
        }

        /// <summary>
        /// Layout: index 0 is left for the caller's command, then user-name length, user-name
        /// bytes, password length and password bytes. Example: "ab" and "xyz" give 2 + 3 + 3 = 8
        /// bytes, as [cmd, 2, a, b, 3, x, y, z].
        /// </summary>
        private byte[] GetSecurityPids(string UserName, string Password)
        {
            int Idx = 0;
            byte[] Pids = new byte[Encoding.UTF8.GetByteCount(UserName) + Encoding.UTF8.GetByteCount(Password) + 3];

            byte[] StringBytes = Encoding.UTF8.GetBytes(UserName);
            Idx++;
            Pids[Idx] = (byte)StringBytes.Length;

            for (int i = 0; i < StringBytes.Length; i++)
            {
                Idx++;
                Pids[Idx] = StringBytes[i];
            }

            StringBytes = Encoding.UTF8.GetBytes(Password);
            Idx++;
            Pids[Idx] = (byte)StringBytes.Length;

            for (int i = 0; i < StringBytes.Length; i++)
            {
                Idx++;
                Pids[Idx] = StringBytes[i];
            }

            return Pids;
        }

        /// <summary>
        /// Called on every data-thread pass while connected. SniffOn or SniffOff is sent only when
        /// the stored setting differs from _IsSniffing, the state last sent.
        /// </summary>
        private void CheckSniffPGNs()
        {
            if (AppData.Storage.Data.SniffPGNs)
            {
                if (! _IsSniffing)
                {
                    _IsSniffing = true;
                    SendPID(PIDExt.SniffOn);
                }
            }
            else if (_IsSniffing)
            {
                _IsSniffing = false;
                SendPID(PIDExt.SniffOff);
            }
        }

        /// <summary>
        /// Example: "abc" becomes [3, 'a', 'b', 'c'].
        /// </summary>
        private byte[] GetStringBuffer(string StringData)
        {
            int Len = Encoding.UTF8.GetByteCount(StringData) + 1;
            byte[] StringBuffer = new byte[Len];
            StringBuffer[0] = (byte)(Len - 1);
            Array.Copy(Encoding.UTF8.GetBytes(StringData), 0, StringBuffer, 1, Len - 1);

            return StringBuffer;
        }

        /// <summary>
        /// Reads the length byte and moves BufferPtr past it, but not past the text. Callers set
        /// BufferLen to the string's length so GetData skips the text. A zero length returns "" and
        /// consumes only the length byte.
        /// </summary>
        private string PutStringBuffer(ref byte[] DataBuffer, ref int BufferPtr)
        {
            int Lenght = DataBuffer[BufferPtr];
            BufferPtr += PidSizes.Byte;

            if (Lenght == 0)
                return "";

            byte[] StringData = new byte[Lenght];
            Array.Copy(DataBuffer, BufferPtr, StringData, 0, Lenght);
            return Encoding.UTF8.GetString(StringData);
        }

        /// <summary>
        /// Folds the byte sum into one byte by repeatedly adding the high part to the low part,
        /// then subtracts from 255. Example: 700 folds to 2 + 188 = 190, giving 65. A sum of 256
        /// folds to 1, giving 254.
        /// </summary>
        private int GenerateChecksum(int Sum)
        {
            while (Sum > 255)                       
               Sum = (Sum / 256) + (Sum % 256);                

            return 255 - Sum;
        }
    }
}
