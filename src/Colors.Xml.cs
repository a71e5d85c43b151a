/*
 * Keeps the app's day and night color choices, one color name string per screen element, as a
 * settings record handled by SettingsBaseAsync under the name "Colors". Initialize hands the cm
 * type to the base class. InitializeSettings fills a fresh record with empty names and marks it as
 * needing no conversion. InitializeData loads the phone's color resources through AppColor and
 * then runs the one-time 9.2.0 conversion, which reads AppColor defaults and so depends on that
 * order.
 */
namespace FennoVan;

using System.Threading.Tasks;
using Xamarin.Forms;

public class ColorsXml : SettingsBaseAsync
	{
	/// <summary>
	/// Name passed to the base Initialize.
	/// </summary>
	private const string SettingsName = "Colors";

//===================================================================================
	public cm Data
		{
		// Typed view of base.Data; a stored object that is not a cm makes the cast throw.
		get { return (cm)base.Data; }
		}

//===================================================================================
	public class cm
		{
		/// <summary>
		/// Field name whose presence CheckCompatibility asks the base to look for; it matches the
		/// literal passed there.
		/// </summary>
		public const string CompatibleData = "Day_ListItemReorder";

		/// <summary>
		/// False on a new cm, so the list-item conversion runs unless InitializeSettings or an
		/// earlier conversion has set it.
		/// </summary>
		public bool Convert_Version_9_2_0;

		/// <summary>
		/// Day palette: each field holds a color name of the kind AppColor.GetColorName returns,
		/// and starts as an empty string.
		/// </summary>
		public string Day_PageForeground = "";
		public string Day_PageBackground = "";
		public string Day_PageButton = "";
		public string Day_ProgressBar = "";
		public string Day_LineSeparator = "";
		public string Day_RowHeader = "";
		public string Day_TextTitle = "";
		public string Day_TextData = "";
		public string Day_TextInfo = "";
		public string Day_TextLink = "";
		public string Day_TextHint = "";
		public string Day_TextHilite = "";
		public string Day_EditForeground = "";
		public string Day_EditBackground = "";
		public string Day_DataOk = "";
		public string Day_DataNA = "";
		public string Day_DataWarning = "";
		public string Day_DataCritical = "";
		public string Day_ListItemBorder = "";
		public string Day_ListItemInDash = "";
		public string Day_ListItemReorder = "";
		public string Day_ListItemSelected = "";
		public string Day_ListItemNotInDash = "";
		public string Day_ButtonBorder = "";
		public string Day_RedButtonEnabledText = "";
		public string Day_RedButtonDisabledText = "";
		public string Day_RedButtonEnabledBackground = "";
		public string Day_RedButtonDisabledBackground = "";
		public string Day_BlueButtonEnabledText = "";
		public string Day_BlueButtonDisabledText = "";
		public string Day_BlueButtonEnabledBackground = "";
		public string Day_BlueButtonDisabledBackground = "";
		public string Day_GreenButtonEnabledText = "";
		public string Day_GreenButtonDisabledText = "";
		public string Day_GreenButtonEnabledBackground = "";
		public string Day_GreenButtonDisabledBackground = "";

		/// <summary>
		/// Night palette, covering the same elements as the day set.
		/// </summary>
		public string Night_PageForeground = "";
		public string Night_PageBackground = "";
		public string Night_PageButton = "";
		public string Night_ProgressBar = "";
		public string Night_LineSeparator = "";
		public string Night_RowHeader = "";
		public string Night_TextTitle = "";
		public string Night_TextData = "";
		public string Night_TextInfo = "";
		public string Night_TextLink = "";
		public string Night_TextHint = "";
		public string Night_TextHilite = "";
		public string Night_EditForeground = "";
		public string Night_EditBackground = "";
		public string Night_DataOk = "";
		public string Night_DataNA = "";
		public string Night_DataWarning = "";
		public string Night_DataCritical = "";
		public string Night_ListItemBorder = "";
		public string Night_ListItemSelected = "";
		public string Night_ListItemInDash = "";
		public string Night_ListItemReorder = "";
		public string Night_ListItemNotInDash = "";
		public string Night_ButtonBorder = "";
		public string Night_RedButtonEnabledText = "";
		public string Night_RedButtonDisabledText = "";
		public string Night_RedButtonEnabledBackground = "";
		public string Night_RedButtonDisabledBackground = "";
		public string Night_BlueButtonEnabledText = "";
		public string Night_BlueButtonDisabledText = "";
		public string Night_BlueButtonEnabledBackground = "";
		public string Night_BlueButtonDisabledBackground = "";
		public string Night_GreenButtonEnabledText = "";
		public string Night_GreenButtonDisabledText = "";
		public string Night_GreenButtonEnabledBackground = "";
		public string Night_GreenButtonDisabledBackground = "";
		}

//===================================================================================
	internal ColorsXml() { }

//===================================================================================
	public async Task Initialize()
		{
		// The record type given here is what lets the Data property cast base.Data to cm.
		await Initialize(typeof(cm), SettingsName);
		}

//===================================================================================
	public async override Task InitializeSettings(object SettingsData)
		{
		// Works on the record passed in, not on the Data property.
		cm Data = (cm)SettingsData;

		// A freshly set up record needs no conversion, so the flag is set at once.
		Data.Convert_Version_9_2_0 = true;

		// Every day color starts empty.
		Data.Day_PageForeground = "";
		Data.Day_PageBackground = "";
		Data.Day_PageButton = "";
		Data.Day_ProgressBar = "";
		Data.Day_LineSeparator = "";
		Data.Day_RowHeader = "";
		Data.Day_TextTitle = "";
		Data.Day_TextData = "";
		Data.Day_TextInfo = "";
		Data.Day_TextLink = "";
		Data.Day_TextHint = "";
		Data.Day_TextHilite = "";
		Data.Day_EditForeground = "";
		Data.Day_EditBackground = "";
		Data.Day_DataOk = "";
		Data.Day_DataNA = "";
		Data.Day_DataWarning = "";
		Data.Day_DataCritical = "";
		Data.Day_ListItemBorder = "";
		Data.Day_ListItemInDash = "";
		Data.Day_ListItemReorder = "";
		Data.Day_ListItemSelected = "";
		Data.Day_ListItemNotInDash = "";
		Data.Day_ButtonBorder = "";
		Data.Day_RedButtonEnabledText = "";
		Data.Day_RedButtonDisabledText = "";
		Data.Day_RedButtonEnabledBackground = "";
		Data.Day_RedButtonDisabledBackground = "";
		Data.Day_BlueButtonEnabledText = "";
		Data.Day_BlueButtonDisabledText = "";
		Data.Day_BlueButtonEnabledBackground = "";
		Data.Day_BlueButtonDisabledBackground = "";
		Data.Day_GreenButtonEnabledText = "";
		Data.Day_GreenButtonDisabledText = "";
		Data.Day_GreenButtonEnabledBackground = "";
		Data.Day_GreenButtonDisabledBackground = "";

		// Every night color starts empty as well.
		Data.Night_PageForeground = "";
		Data.Night_PageBackground = "";
		Data.Night_PageButton = "";
		Data.Night_ProgressBar = "";
		Data.Night_LineSeparator = "";
		Data.Night_RowHeader = "";
		Data.Night_TextTitle = "";
		Data.Night_TextData = "";
		Data.Night_TextInfo = "";
		Data.Night_TextLink = "";
		Data.Night_TextHint = "";
		Data.Night_TextHilite = "";
		Data.Night_EditForeground = "";
		Data.Night_EditBackground = "";
		Data.Night_DataOk = "";
		Data.Night_DataNA = "";
		Data.Night_DataWarning = "";
		Data.Night_DataCritical = "";
		Data.Night_ListItemBorder = "";
		Data.Night_ListItemSelected = "";
		Data.Night_ListItemInDash = "";
		Data.Night_ListItemReorder = "";
		Data.Night_ListItemNotInDash = "";
		Data.Night_ButtonBorder = "";
		Data.Night_RedButtonEnabledText = "";
		Data.Night_RedButtonDisabledText = "";
		Data.Night_RedButtonEnabledBackground = "";
		Data.Night_RedButtonDisabledBackground = "";
		Data.Night_BlueButtonEnabledText = "";
		Data.Night_BlueButtonDisabledText = "";
		Data.Night_BlueButtonEnabledBackground = "";
		Data.Night_BlueButtonDisabledBackground = "";
		Data.Night_GreenButtonEnabledText = "";
		Data.Night_GreenButtonDisabledText = "";
		Data.Night_GreenButtonEnabledBackground = "";
		Data.Night_GreenButtonDisabledBackground = "";
		}

//===================================================================================
	public async override Task<bool> InitializeData(object SettingsData)
		{
		// Has to finish before CheckVersionUpdates, since the conversion reads AppColor's
		// list-item defaults.
		await AppColor.Initialize(); // Get initial colors from phone's color resource
		CheckVersionUpdates();
		// Always reports success.
		return true;
		}

//===================================================================================
	private void CheckVersionUpdates()
		{
		// Runs once per record: the flag is set before converting, so later loads skip this block.
		if (!Data.Convert_Version_9_2_0)
			{
			// Marks the record as changed by conversion.
			IsConverted = true; // Calls base.Save() after InitializeData()

			Data.Convert_Version_9_2_0 = true;
			ConvertSettings_9_2_0();
			}
		}

//===================================================================================
	private void ConvertSettings_9_2_0()
		{
		// Converts only when the day in-dash color is unset or still the LightCyan name; a color
		// the user chose leaves all eight list-item colors alone. When it runs, the selected,
		// in-dash, reorder and not-in-dash colors are overwritten for both day and night from
		// AppColor's defaults.
		if (Data.Day_ListItemInDash == "" || Data.Day_ListItemInDash == AppColor.GetColorName(Color.LightCyan))
			{
			Data.Day_ListItemSelected = AppColor.GetColorName(AppColor.Day_ListItemSelected);
			Data.Day_ListItemInDash = AppColor.GetColorName(AppColor.Day_ListItemInDash);
			Data.Day_ListItemReorder = AppColor.GetColorName(AppColor.Day_ListItemReorder);
			Data.Day_ListItemNotInDash = AppColor.GetColorName(AppColor.Day_ListItemNotInDash);

			Data.Night_ListItemSelected = AppColor.GetColorName(AppColor.Night_ListItemSelected);
			Data.Night_ListItemInDash = AppColor.GetColorName(AppColor.Night_ListItemInDash);
			Data.Night_ListItemReorder = AppColor.GetColorName(AppColor.Night_ListItemReorder);
			Data.Night_ListItemNotInDash = AppColor.GetColorName(AppColor.Night_ListItemNotInDash);
			}
		}

//===================================================================================
	public override void CheckCompatibility(string CompatibleData)
		{
		// Ignores its argument and always passes "Day_ListItemReorder", the same name as
		// cm.CompatibleData.
		base.CheckCompatibility("Day_ListItemReorder");
		}

//===================================================================================
	}
