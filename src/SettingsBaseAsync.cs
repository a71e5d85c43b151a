using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using System.Xml.Linq;
using System.Xml.Serialization;

namespace FennoVan
{
	/// <summary>
	/// Async base for settings kept in an XML file under the app folder (Name.xml), used by
	/// SettingsXml, ColorsXml and DashXml. A new file gets InitializeSettings' defaults; every load
	/// ends in InitializeData, and a load that converted data (IsConverted) or made a new file is
	/// saved. Main's SettingsBase is the sync flow of AppSettingsXml and StorageXml.
	/// </summary>
	public abstract class SettingsBaseAsync
	{
		public const string FileExt = ".xml";
		public const string BackupExt = ".bak";

		/// <summary>
		/// The data type used when a subclass names none of its own.
		/// </summary>
		public class mx { }

		private XmlSerializer DataSerializer;
		private readonly SemaphoreSlim SaveLock = new SemaphoreSlim(1, 1);

		public string FilePath = "";
		public object Data;
		public bool IsCorrupted;
		public bool IsConverted;
		public bool CheckedCompatibility;
		public bool NotCompatible;

		/// <summary>
		/// Loads Name.xml (a name with a folder or a rooted path is taken as it is). A file that
		/// lacks the type's CompatibleData element is not compatible and one that cannot be read is
		/// corrupted: both are left on disk untouched and Data gets the defaults.
		/// </summary>
		public async Task Initialize(Type DataType, string Name)
		{
			DataSerializer = new XmlSerializer(DataType);
			LoadedType = DataType;
			LoadedName = Name;
			FilePath = Path.Combine(AppData.AppPath, Name + FileExt);
			IsCorrupted = false;
			IsConverted = false;
			NotCompatible = false;
			bool IsNew = !File.Exists(FilePath);

			object Loaded = null;
			if (!IsNew)
			{
				CheckCompatibility((string)DataType.GetField("CompatibleData")?.GetValue(null) ?? "");
				if (!NotCompatible)
				{
					Loaded = Load(FilePath);
					IsCorrupted = Loaded == null;
				}
			}

			if (Loaded == null)
			{
				Data = Activator.CreateInstance(DataType);
				await InitializeSettings(Data);
			}
			else
				Data = Loaded;

			await InitializeData(Data);

			if (IsNew || IsConverted)
				await Save();
		}

		private object Load(string Path)
		{
			try
			{
				using (Stream SettingsFile = File.OpenRead(Path))
					return DataSerializer.Deserialize(SettingsFile);
			}
			catch (Exception)
			{
				return null;
			}
		}

		// Defaults for a new file.
		public abstract Task InitializeSettings(object SettingsData);

		// Checks and version conversions after every load; sets IsConverted when it changed Data.
		public abstract Task<bool> InitializeData(object SettingsData);

		/// <summary>
		/// Checked once until CheckedCompatibility is cleared: the file is compatible when its root
		/// holds an element named CompatibleData.
		/// </summary>
		public virtual void CheckCompatibility(string CompatibleData)
		{
			if (CheckedCompatibility)
				return;
			CheckedCompatibility = true;

			try
			{
				NotCompatible = CompatibleData != "" && XDocument.Load(FilePath).Root?.Element(CompatibleData) == null;
			}
			catch (Exception)
			{
				// Unreadable XML is reported as corrupted by the load that follows.
				NotCompatible = false;
			}
		}

		/// <summary>
		/// Writes Data in full before replacing the file, so a failed save leaves the old file.
		/// </summary>
		public virtual async Task<bool> Save(bool WriteBackup = false)
		{
			await SaveLock.WaitAsync();
			try
			{
				using (MemoryStream Buffer = new MemoryStream())
				{
					DataSerializer.Serialize(Buffer, Data);
					await File.WriteAllBytesAsync(FilePath, Buffer.ToArray());
				}
			}
			catch (Exception)
			{
				return false;
			}
			finally
			{
				SaveLock.Release();
			}

			if (WriteBackup)
				Backup();
			return true;
		}

		/// <summary>
		/// Copies the saved file to FilePath.bak.
		/// </summary>
		public bool Backup()
		{
			try
			{
				if (!File.Exists(FilePath))
					return false;
				File.Copy(FilePath, FilePath + BackupExt, true);
				return true;
			}
			catch (Exception)
			{
				return false;
			}
		}

		private Type LoadedType;
		private string LoadedName;

		// The file's folder, its name with and without the extension.
		public string FolderPath { get { return Path.GetDirectoryName(FilePath); } }
		public string FileFullName { get { return Path.GetFileName(FilePath); } }
		public string FileName { get { return Path.GetFileNameWithoutExtension(FilePath); } }

		/// <summary>
		/// Puts back the file Backup() copied and loads it; false when there is none or it cannot
		/// be loaded.
		/// </summary>
		public virtual async Task<bool> Restore()
		{
			try
			{
				if (!File.Exists(FilePath + BackupExt))
					return false;
				File.Copy(FilePath + BackupExt, FilePath, true);
			}
			catch (Exception)
			{
				return false;
			}

			CheckedCompatibility = false;
			await Initialize(LoadedType, LoadedName);
			return !IsCorrupted && !NotCompatible;
		}
	}
}
