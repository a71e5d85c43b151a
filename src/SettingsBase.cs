using System;
using System.IO;
using System.Threading;
using System.Xml.Serialization;

namespace FennoVan
{
	/// <summary>
	/// Base for settings kept in an XML file. Subclasses set DataSerializer for their data type and
	/// supply the defaults in InitializeSettings; BaseSettings returns the object that should be used
	/// from then on. Same flow as SettingsBaseOld, with XmlSerializer instead of BinaryFormatter.
	/// </summary>
	public class SettingsBase
	{
		private object BaseData;
		private string FilePath = "";
		private Stream SaveFile;

		public XmlSerializer DataSerializer;
		public bool IsCorrupted;

		public SettingsBase() { }

		/// <summary>
		/// On a successful read, the object returned is the one deserialized from disk, not the
		/// SettingsData passed in.
		/// </summary>
		public virtual object BaseSettings(object SettingsData, string FilePath)
		{
			BaseData = SettingsData;
			this.FilePath = FilePath;

			if (!File.Exists(FilePath))
			{
				InitializeSettings(BaseData);
				SaveSettings(BaseData);
			}
			else
			{
				//setting file exists
				if (GetSettings() == null)
				{
					IsCorrupted = true;
					InitializeSettings(BaseData);   //takes care if a bad deserialization
				}
			}

			SaveSettings(BaseData); //Save the updated settings

			return BaseData;
		}

		/// <summary>
		/// Removes the file so that the next BaseSettings call writes fresh defaults.
		/// </summary>
		public virtual void Initialize()
		{
			if (File.Exists(FilePath)) { File.Delete(FilePath); }
		}

		//Override this - initialize SettingsData
		public virtual void InitializeSettings(object SettingsData) { }

		//Saves the serialized data
		public virtual bool SaveSettings(object BaseData)
		{
			try
			{
				//wait for file access
				while (SaveFile != null && SaveFile.CanWrite) { Thread.Sleep(TimeSpan.FromMilliseconds(10)); }

				//replace the data in the stream
				SaveFile = File.Open(FilePath, FileMode.Create);
				DataSerializer.Serialize(SaveFile, BaseData);
				SaveFile.Close();
				return true;    //Worked
			}
			catch (Exception)
			{
				if (SaveFile != null) { SaveFile.Close(); }
				return false;   //failed
			}
		}

		//sets Settings based on the serialized data
		public virtual object GetSettings()
		{
			Stream SettingsFile = File.Open(FilePath, FileMode.Open);

			try { BaseData = DataSerializer.Deserialize(SettingsFile); SettingsFile.Close(); }
			catch (Exception)
			{
				SettingsFile.Close();
				return null; //File is corrupted.
			}

			return BaseData;
		}
	}
}
