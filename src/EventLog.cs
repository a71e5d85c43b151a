using System;
using System.IO;

namespace FennoVan
{
  /// <summary>
  /// A single text log file under the app path, mailed and recreated once it reaches a set age.
  /// </summary>
  public static class EventLog
  {
    // #region Variables

    public static string FileName = "";
    public static object AppLog;
    public static string Source;
    public static string MachineName;
    // #endregion
    
    const short
      AutoSendAge = 1,  // In Days
      LifeAge = 14;     // In Days
    public enum EntryTypes
    {
      Error,
      Information,
    }

    public static bool Exists
    {
      get
      {
        return File.Exists(FileName);
      }
    }

    public static void Open()
    {
      Open("");
    }
    
    public static void Open(string LogName)
    {
      double LifeTime;

      try
      {
        // Without an app path there is nowhere to put the file, so the log stays closed and
        // FileName is left as it was.
        if (AppData.AppPath == "") return;

        // Determine if the Log File exists

        FileName = Path.Combine(AppData.AppPath, "EventLog.txt");

        // File does not exist so create it

        if (!Exists)
        {
          Create();
          return;
        }
        
        // Determine if it is time to Send/Delete Event Log

        LifeTime = TimeSpan.FromMilliseconds(Helper.UtcTimeDiff(AppData.Storage.Data.EventLogCreateTime)).TotalDays;

        if (AppData.Storage.Data.IsAutoSendEventLog)
        {
          if (LifeTime > AutoSendAge)
          {
            // With auto-send on, the log is only deleted once the mail is confirmed sent, so an
            // unsent log is kept.
            if (Send(true))
            {
              Delete();
            }
          }
        }
        else
        {
          if (LifeTime > LifeAge)
          {
            // With auto-send off, the log is deleted after LifeAge even if the send fails.
            Send(true);
            Delete();
          }
        }
        
      }
      catch
      {
        
      }
    }
    
    /// <summary>
    /// Creating the file also restarts the age clock, so the next age check counts from now.
    /// </summary>
    static void Create()
    {
      using (File.Create(FileName))
      {
      }
      AppData.Storage.Data.EventLogCreateTime = DateTime.UtcNow.Ticks;
      AppData.Storage.Save();
    }
    
    public static void Write(string Message)
    {
      try
      {
        if (AppData.AppPath == "") return;

        // Each entry is a separator with the current time followed by the message, both appended
        // with the last argument false.
        Helper.WriteFile(AppData.AppPath, @"EventLog.txt","\r\n\r\n-----> " + Helper.GetCurrentDates() + "\r\n\r\n",false);
        Helper.WriteFile(AppData.AppPath, @"EventLog.txt",Message,false);
      }
      catch
      {
        
      }
    }
    
    /// <summary>
    /// The other version's log call: writes the message and, with showPopup, shows it briefly.
    /// </summary>
    public static void LogMessage(string Message, bool showPopup = true)
    {
      Helper.LogMessage(Message);
      if (showPopup)
        AppBase.Alert?.ShowQuickInfoMessage(Message);
    }

    public static void LogMessage(string Message, Exception ex)
    {
      Helper.LogMessage(Message, ex);
    }

    /// <summary>
    /// With IsSendingNotification the entry is also mailed (Email.SendNotification, which logs
    /// it); the other version's further options have no counterpart here.
    /// </summary>
    public static void LogMessage(string Message, Exception ex, bool IsSendingNotification, params bool[] Options)
    {
      if (IsSendingNotification)
        Email.SendNotification(Message, ex);
      else
        Helper.LogMessage(Message, ex);
    }

    public static void Write(string Message, EntryTypes EntryType)
    {
      Write(Message);
    }
    
    public static bool Send()
    {
      return Send(false);
    }
    public static bool Send(bool Wait)
    {
      if (!Exists) return false;
      if (!AppData.Network.IsAvailable) return false;

      Email.SendMail("" ,"" ,"", AppData.Storage.Data.EmailAddress, "Event Log", Helper.GetUserMessage(), FileName);

      // Without Wait the result is true as soon as the mail is queued; with Wait it reflects
      // Email.IsSent.
      return Wait == false || Email.IsSent == true;
    }

    public static void Delete()
    {
      try
      {
        File.Delete(FileName);

        // The creation time is set to the largest tick value first, so the age stays unset if the
        // new file cannot be created.
        AppData.Storage.Data.EventLogCreateTime = long.MaxValue;
        AppData.Storage.Save();

        // Create is only called once the old file is really gone; otherwise a notification is sent
        // and the old file stays.
        if (!Exists)
        {
          Create();
        }
        else
        {
          Helper.SendNotification("EventLog Delete - Failed to delete Event Log.");
        }
      }
      catch
      {
        
      }
    }

    /// <summary>
    /// The age check of the start: the log is mailed or made anew when it is old (Open).
    /// </summary>
    public static System.Threading.Tasks.Task CheckAutoSend()
    {
      return System.Threading.Tasks.Task.Run(() => Open());
    }
  }
}
