/*
 * Captures facts about the running app at startup: title, product, company and a major.minor
 * version from the executing assembly. It also sets up the app data folder and a fixed list of
 * seven time zones matched to the system's zones. Initialize must run before anything reads these
 * static fields; it fills them in place and creates the folder if needed. IsNewSWVersion compares
 * CurrentSWVersion, which is set elsewhere, against the version taken from the assembly.
 */
using System;
using System.IO;
using System.Reflection;

namespace FennoVan
{
    public static class AppData
    {
        public static DateTime BuildDate;

        public static Assembly Assembly;    //Holds the assy class
        public static string Title = "";
        public static string Product = "";
        public static string Company = "";
        public static string Version = "";
        /// <summary>
        /// Major and minor parts of the assembly version, filled by Initialize.
        /// </summary>
        public static byte[] SWVersion = new byte[2];

        public static byte[] CurrentSWVersion = new byte[2];
        public static string CurrentSoftwareVersion { get { return CurrentSWVersion[0].ToString() + "." + CurrentSWVersion[1].ToString(); } }
        /// <summary>
        /// Compares the major part first, then the minor part. Example: current 3.2 against 3.1
        /// gives true, 2.9 against 3.0 gives false, and equal versions give false.
        /// </summary>
        public static bool IsNewSWVersion
        {
			get
            {
                if (CurrentSWVersion[0] > SWVersion[0])
                {
                    return true;
                }
                else if (CurrentSWVersion[0] < SWVersion[0])
                {
                    return false;
                }
                else if (CurrentSWVersion[1] > SWVersion[1])
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }

        public static string AppPath = "";
        public static Storage StorageOld;
        public static StorageXml Storage;
        public static GPS GPS;
        public static Owner Owner;
        public static Device Device;
        public static Network Network;
        public static int BrightnessMode = -1;
        public static string CurrentFunction = "";
        public static bool IsNewAdapter = false;

        public enum Applications
		{
			All = 0,
			Trucks = 1,
			TrucksV3 = 2,
			FireFighters = 3
		}

        public struct TimeZone
        {
            public string StandardName;
            public string DisplayName;
            public TimeZoneInfo Info;
        }

        public static TimeZone[] TimeZones;

        public static void Initialize(Assembly ExecutingAssembly)
        {
            Initialize(ExecutingAssembly, false);
        }

        public static void Initialize(Assembly ExecutingAssembly, bool IsNewApp)
        {
            Assembly = ExecutingAssembly;

            // These casts need the assembly to carry Title, Product and Company attributes. A
            // missing one makes GetCustomAttribute return null, and the property read then throws.
            Title = ((AssemblyTitleAttribute)Attribute.GetCustomAttribute(ExecutingAssembly, typeof(AssemblyTitleAttribute), false)).Title;
            Product = ((AssemblyProductAttribute)Attribute.GetCustomAttribute(ExecutingAssembly, typeof(AssemblyProductAttribute), false)).Product;
            Company = ((AssemblyCompanyAttribute)Attribute.GetCustomAttribute(ExecutingAssembly, typeof(AssemblyCompanyAttribute), false)).Company;
            Version = ExecutingAssembly.GetName().Version.ToString();

            string[] SW_Version = Version.Split('.');
            SWVersion[0] = byte.Parse(SW_Version[0]);
            SWVersion[1] = byte.Parse(SW_Version[1]);
            Version = SWVersion[0].ToString() + "." + SWVersion[1].ToString();
            if (SW_Version[2] != "0") { Version += " Beta " + SW_Version[2]; Title += " Beta"; }

            Helper.GetBuildDate();

            IsNewAdapter = false;

            AppPath = ExternalStorage.GetPath();

            //Delete the app folder if it is a new install
            if (IsNewApp && Directory.Exists(AppPath)) { Directory.Delete(AppPath, true); }

            // IsNewAdapter is true only when the folder had to be created here. After the
            // new-install delete above, that is always the case.
            if (!Directory.Exists(AppPath))
            {
                IsNewAdapter = true;
                Directory.CreateDirectory(AppPath);
            }

            //find the time zone info
            TimeZones = new TimeZone[7];
            // Each slot is later matched to a system zone by exact StandardName; a slot that
            // matches nothing keeps a null Info.
            TimeZones[0].StandardName = "GMT";
            TimeZones[0].DisplayName = "Universal";
            TimeZones[1].StandardName = "EST";
            TimeZones[1].DisplayName = "Eastern";
            TimeZones[2].StandardName = "CST";
            TimeZones[2].DisplayName = "Central";
            TimeZones[3].StandardName = "MST";
            TimeZones[3].DisplayName = "Mountain";
            TimeZones[4].StandardName = "PST";
            TimeZones[4].DisplayName = "Pacific";
            TimeZones[5].StandardName = "AKST";
            TimeZones[5].DisplayName = "Alaska";
            TimeZones[6].StandardName = "HST";
            TimeZones[6].DisplayName = "Hawaii";
            // Reset for each system zone and set true when an unfilled slot does not match that
            // zone. The scan therefore stops as soon as no unfilled slot is left unmatched.
            bool HasTimeZones = false;

            foreach (TimeZoneInfo Info in TimeZoneInfo.GetSystemTimeZones())
            {
                HasTimeZones = false;
                for (int i = 0; i < TimeZones.Length; i++)
				{
                    if (TimeZones[i].Info == null)
                    {
                        if (Info.StandardName == TimeZones[i].StandardName)
                        {
                            // TimeZone is a struct, so this writes through the array element in
                            // place; copying the element to a local first would lose the
                            // assignment.
                            TimeZones[i].Info = Info;
                        }
                        else { HasTimeZones = true; }
                    }
                }

                if (HasTimeZones == false) { break; }
            }
        }
    }
}
