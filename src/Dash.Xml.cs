/*
 * Stores one dashboard, meaning layout flags, grid settings, day and night gauge color names and
 * the lists of text and gauge items, as a settings record handled by SettingsBaseAsync. Initialize
 * loads a file by name and returns false when the base marks it corrupted or not compatible.
 * InitializeSettings builds a fresh dash with every conversion flag set and its colors taken from
 * AppColor and the loaded colors settings; InitializeData then adjusts dates and night mode on
 * each load. Save stamps the creation time on the first save that has items, and Restore pushes
 * restored data into the app's live vehicle dash when that dash uses this object.
 */
namespace FennoVan;

using System;
using System.Collections.Generic;
using System.Threading.Tasks;

public class DashXml : SettingsBaseAsync
	{
	/// <summary>
	/// Default file name for Initialize.
	/// </summary>
	public const string SettingsName = "Dash";

	/// <summary>
	/// Busy flag for Save; a call made while a save runs gets false instead of waiting.
	/// </summary>
	public bool IsSavingDash;

//===================================================================================
	public DashDataClass Data
		{
		// Typed view of base.Data; the setter replaces the whole record in the base.
		get { return (DashDataClass)base.Data; }
		set { base.Data = value; }
		}

//===================================================================================
	public class DashDataClass
		{
		/// <summary>
		/// Field name CheckCompatibility passes to the base; equal to the literal used there.
		/// </summary>
		public const string CompatibleData = "Convert_Version_5_0_0";

		/// <summary>
		/// Fixed heading text placed ahead of the conversion flags.
		/// </summary>
		public string O = "------------------------------- Obsolete Data -------------------------------";

		/// <summary>
		/// Conversion flags start false on a new object; InitializeSettings sets every one to true
		/// so a new dash counts as already converted.
		/// </summary>
		public bool Convert_Version_5_0_0 = false;
		public bool Convert_Version_5_0_1 = false;
		public bool Convert_Version_5_0_2 = false;
		public bool Convert_Version_5_0_3 = false;
		public bool Convert_Version_5_0_4 = false;
		public bool Convert_Version_5_1_0 = false;
		public bool Convert_Version_5_1_1 = false;
		public bool Convert_Version_5_1_2 = false;
		public bool Convert_Version_5_1_3 = false;
		public bool Convert_Version_9_0_1 = false;
		public bool Convert_Version_9_1_0 = false;
		public bool Convert_Version_9_1_3 = false;
		public bool Convert_Version_9_2_0 = false;
		public bool Convert_Version_9_2_3 = false;
		public bool Convert_Version_9_3_0 = false;
		public bool Convert_Version_9_3_1 = false;
		public bool Convert_Version_9_4_2 = false;
		public bool Convert_Version_9_5_0 = false;
		public bool Convert_Version_9_5_4 = false;
		public bool Convert_Version_9_5_6 = false;
		public bool Convert_Version_9_6_5 = false;
		public bool Convert_Version_9_7_0 = false;

		/// <summary>
		/// Last id handed out for each kind; the Next properties advance them.
		/// </summary>
		public long TextParameterId = 0; // Incrementally generates an id for the label added to the page
		public long GaugeParameterId = 0; // Incrementally generates an id for the gauge added to the page

		/// <summary>
		/// Reading this property changes state: it increments TextParameterId and returns the new
		/// value, so from 0 the first read gives 1 and the next 2. Read it once per new item.
		/// </summary>
		public long NextTextParameterId
			{
			get
				{
				TextParameterId++;
				return TextParameterId;
				}
			}

		/// <summary>
		/// Same pre-increment scheme for gauges, with its own counter.
		/// </summary>
		public long NextGaugeParameterId
			{
			get
				{
				GaugeParameterId++;
				return GaugeParameterId;
				}
			}

		/// <summary>
		/// Fixed heading text placed ahead of the production fields.
		/// </summary>
		public string? P = "------------------------------ Production Data ------------------------------";

		/// <summary>
		/// Three-part version number, 9, 7, 0 both here and in InitializeSettings.
		/// </summary>
		public int[] MinimumVersion = new int[] { 9, 7, 0 };

		public string DashName = "";
		public string CreateDate = "";
		public string UpdateDate = "";

		public bool UseTemplate = false;
		public bool LockGauges = false;
		public bool LockOrientation = true;
		public bool AutoSaveDash = false;
		public bool AutoResizeDash = false;
		public bool IgnoreSingleTap = false;
		public bool IsAbsoluteLayout = true;
		public bool FullScreen = false;

		/// <summary>
		/// Portrait starts at 1 gauge per row and landscape at 40, in both the field defaults and
		/// InitializeSettings.
		/// </summary>
		public int GaugesPerRowPortrait = 1;
		public int GaugesPerRowLandscape = 40;

		/// <summary>
		/// Derived from the two scroll flags: with both set, IsScrolling is true but
		/// IsHorizontalScrolling is false, since that needs horizontal alone; ScrollNone holds only
		/// when neither is set.
		/// </summary>
		public bool IsScrolling { get { return ScrollVertical || ScrollHorizontal; } }
		public bool IsHorizontalScrolling { get { return ScrollHorizontal && !ScrollVertical; } }
		public bool ScrollNone { get { return !ScrollVertical && !ScrollHorizontal; } }
		public bool ScrollVertical = false;
		public bool ScrollHorizontal = false;

		public double Width = 0;
		public double Height = 0;

		/// <summary>
		/// Any dash not using absolute layout counts as simple.
		/// </summary>
		public bool IsSimpleDash { get { return !IsAbsoluteLayout; } }
		public bool SnapToGrid = false;
		public bool SizeToGrid = false;
		public int SnapToGridVertical = 10;
		public int SnapToGridHorizontal = 10;
		public int GridSizeVertical = 10;
		public int GridSizeHorizontal = 10;
		public bool IsCentered = true;

		/// <summary>
		/// Each record gets its own Range, and InitializeSettings replaces it again.
		/// </summary>
		public Range RangeAlert = new Range();

		/// <summary>
		/// Day gauge color names, filled by Initialize_Colors for a new dash.
		/// </summary>
		public string Day_RimColorName = "";
		public string Day_NameColorName = "";
		public string Day_ValueColorName = "";
		public string Day_BordersColorName = "";
		public string Day_ScaleColorName = "";
		public string Day_LabelColorName = "";
		public string Day_TickColorName = "";
		public string Day_KnobColorName = "";
		public string Day_NeedleColorName = "";
		public string Day_GoodColorName = "";
		public string Day_WarningColorName = "";
		public string Day_ValueWarningColorName = "";
		public string Day_DangerColorName = "";
		public string Day_BackgroundColorName = "";

		/// <summary>
		/// Night counterparts of the day color names.
		/// </summary>
		public string Night_RimColorName = "";
		public string Night_NameColorName = "";
		public string Night_ValueColorName = "";
		public string Night_BordersColorName = "";
		public string Night_ScaleColorName = "";
		public string Night_LabelColorName = "";
		public string Night_TickColorName = "";
		public string Night_KnobColorName = "";
		public string Night_NeedleColorName = "";
		public string Night_GoodColorName = "";
		public string Night_WarningColorName = "";
		public string Night_ValueWarningColorName = "";
		public string Night_DangerColorName = "";
		public string Night_BackgroundColorName = "";

		/// <summary>
		/// InitializeData overwrites this from App.IsNightTime on every load.
		/// </summary>
		public bool IsNightMode = false;
		public bool IsDayMode { get { return !IsNightMode; } }
		/// <summary>
		/// True when the text list or the gauge list has an entry; InitializeData and Save base
		/// their date handling on it.
		/// </summary>
		public bool GaugesExist { get { return TextParametersArray.Count > 0 || GaugeParametersArray.Count > 0; } }

		public string Notes = "";

		/// <summary>
		/// Items placed on the dash; InitializeSettings clears both lists.
		/// </summary>
		public List<BfVehicleDash.TextParameter> TextParametersArray = new List<BfVehicleDash.TextParameter>();
		public List<BfVehicleDash.GaugeParameter> GaugeParametersArray = new List<BfVehicleDash.GaugeParameter>();
		}

//===================================================================================
	public async Task<bool> Initialize(string FilePathName = SettingsName)
		{
		// Cleared before each load; the result then depends on the base's IsCorrupted and
		// NotCompatible flags.
		CheckedCompatibility = false;
		await Initialize(typeof(DashDataClass), FilePathName);
		return !IsCorrupted && !NotCompatible;
		}

//===================================================================================
	public async override Task InitializeSettings(object SettingsData)
		{
		// Puts the record passed in into the state of a new, empty dash.
		DashDataClass Data = (DashDataClass)SettingsData;

		// A new dash takes the localized default name and no dates.
		Data.DashName = Language.Base.Dash_Customize_SaveDefaultName;
		Data.CreateDate = "";
		Data.UpdateDate = "";

		// Every conversion flag is set: a new dash needs none of the version conversions.
		Data.Convert_Version_5_0_0 = true;
		Data.Convert_Version_5_0_1 = true;
		Data.Convert_Version_5_0_2 = true;
		Data.Convert_Version_5_0_3 = true;
		Data.Convert_Version_5_0_4 = true;
		Data.Convert_Version_5_1_0 = true;
		Data.Convert_Version_5_1_1 = true;
		Data.Convert_Version_5_1_2 = true;
		Data.Convert_Version_5_1_3 = true;
		Data.Convert_Version_9_0_1 = true;
		Data.Convert_Version_9_1_0 = true;
		Data.Convert_Version_9_1_3 = true;
		Data.Convert_Version_9_2_0 = true;
		Data.Convert_Version_9_2_3 = true;
		Data.Convert_Version_9_3_0 = true;
		Data.Convert_Version_9_3_1 = true;
		Data.Convert_Version_9_4_2 = true;
		Data.Convert_Version_9_5_0 = true;
		Data.Convert_Version_9_5_4 = true;
		Data.Convert_Version_9_5_6 = true;
		Data.Convert_Version_9_6_5 = true;
		Data.Convert_Version_9_7_0 = true;

		Data.MinimumVersion = new int[] { 9, 7, 0 };

		Data.Width = 0;
		Data.Height = 0;
		Data.IsAbsoluteLayout = true;
		Data.UseTemplate = false;
		Data.LockGauges = false;
		Data.LockOrientation = true;
		Data.FullScreen = false;
		Data.ScrollVertical = false;
		Data.ScrollHorizontal = false;
		Data.AutoResizeDash = false;
		Data.AutoSaveDash = false;
		Data.IgnoreSingleTap = false;
		Data.GaugesPerRowPortrait = 1;
		Data.GaugesPerRowLandscape = 40;

		Data.SnapToGrid = false;
		Data.SizeToGrid = false;
		Data.GridSizeVertical = 10;
		Data.GridSizeHorizontal = 10;
		Data.IsCentered = true;

		Data.RangeAlert = new Range();
		Data.IsNightMode = false;

		// Initialize_Colors reads App.Colors, so the colors settings have to be loaded before a
		// new dash is set up.
		Initialize_Colors();

		Data.Notes = "";

		// The lists are emptied in place rather than replaced.
		Data.TextParametersArray.Clear();
		Data.GaugeParametersArray.Clear();
		}

//===================================================================================
	public async override Task<bool> InitializeData(object SettingsData)
		{
		// A dash with no items keeps no dates, so Save stamps a new CreateDate once items are
		// added.
		if (!Data.GaugesExist)
			{
			Data.CreateDate = "";
			Data.UpdateDate = "";
			}

		// Night mode follows the current time of day on every load, not the saved value.
		Data.IsNightMode = App.IsNightTime;

		return true;
		}

//===================================================================================
	private void Initialize_Colors()
		{
		// Day gauge colors come from AppColor's defaults, stored as names.
		Data.Day_RimColorName = AppColor.GetColorName(AppColor.Day_GaugeRim);
		Data.Day_NameColorName = AppColor.GetColorName(AppColor.Day_GaugeName);
		Data.Day_ValueColorName = AppColor.GetColorName(AppColor.Day_GaugeValue);
		Data.Day_ScaleColorName = AppColor.GetColorName(AppColor.Day_GaugeScale);
		Data.Day_LabelColorName = AppColor.GetColorName(AppColor.Day_GaugeLabel);
		Data.Day_TickColorName = AppColor.GetColorName(AppColor.Day_GaugeTick);
		Data.Day_KnobColorName = AppColor.GetColorName(AppColor.Day_GaugeKnob);
		Data.Day_NeedleColorName = AppColor.GetColorName(AppColor.Day_GaugeNeedle);
		Data.Day_BordersColorName = AppColor.GetColorName(AppColor.Day_GaugeBorders);
		Data.Day_GoodColorName = AppColor.GetColorName(AppColor.Day_GaugeGood);
		Data.Day_WarningColorName = AppColor.GetColorName(AppColor.Day_GaugeWarning);
		Data.Day_ValueWarningColorName = AppColor.GetColorName(AppColor.Day_GaugeValueWarning);
		Data.Day_DangerColorName = AppColor.GetColorName(AppColor.Day_GaugeDanger);
		// The background uses the colors settings' page background name, which starts as an empty
		// string.
		Data.Day_BackgroundColorName = App.Colors.Data.Day_PageBackground;

		// Night gauge colors follow the same scheme as the day set.
		Data.Night_RimColorName = AppColor.GetColorName(AppColor.Night_GaugeRim);
		Data.Night_NameColorName = AppColor.GetColorName(AppColor.Night_GaugeName);
		Data.Night_ValueColorName = AppColor.GetColorName(AppColor.Night_GaugeValue);
		Data.Night_ScaleColorName = AppColor.GetColorName(AppColor.Night_GaugeScale);
		Data.Night_LabelColorName = AppColor.GetColorName(AppColor.Night_GaugeLabel);
		Data.Night_TickColorName = AppColor.GetColorName(AppColor.Night_GaugeTick);
		Data.Night_KnobColorName = AppColor.GetColorName(AppColor.Night_GaugeKnob);
		Data.Night_NeedleColorName = AppColor.GetColorName(AppColor.Night_GaugeNeedle);
		Data.Night_BordersColorName = AppColor.GetColorName(AppColor.Night_GaugeBorders);
		Data.Night_GoodColorName = AppColor.GetColorName(AppColor.Night_GaugeGood);
		Data.Night_WarningColorName = AppColor.GetColorName(AppColor.Night_GaugeWarning);
		Data.Night_ValueWarningColorName = AppColor.GetColorName(AppColor.Night_GaugeValueWarning);
		Data.Night_DangerColorName = AppColor.GetColorName(AppColor.Night_GaugeDanger);
		Data.Night_BackgroundColorName = App.Colors.Data.Night_PageBackground;
		}

//===================================================================================
	public async override Task<bool> Save(bool WriteBackup = false)
		{
		// Drops the call while another save is running.
		if (IsSavingDash)
			return false;

		IsSavingDash = true;
		// The first save that has items stamps CreateDate in UTC in the "M/d/yyyy HH:mm" form,
		// month and day without leading zeros and a 24-hour clock, and clears UpdateDate.
		if (Data.CreateDate == "" && Data.GaugesExist)
			{
			Data.CreateDate = DateTime.UtcNow.ToString("M/d/yyyy HH:mm");
			Data.UpdateDate = "";
			}

		// base.Save receives false here whatever WriteBackup holds.
		bool Saved = await base.Save(false);

		// Cleared after the base save returns, so the next Save can proceed.
		IsSavingDash = false;
		return Saved;
		}

//===================================================================================
	public override void CheckCompatibility(string CompatibleData)
		{
		// Ignores its argument and always checks for "Convert_Version_5_0_0", the same name as
		// DashDataClass.CompatibleData.
		base.CheckCompatibility("Convert_Version_5_0_0");
		}

//===================================================================================
	/// <summary>
	/// The dash loaded from this file shows the data restored.
	/// </summary>
	public async override Task<bool> Restore()
		{
		// Only when the app's vehicle dash holds this very DashXml does it take the restored
		// record and reload its colors; any other DashXml just restores.
		bool Restored = await base.Restore();
		if (App.VehicleDash != null && App.VehicleDash.Dash == this)
			{
			App.VehicleDash.Data = Data;
			App.VehicleDash.LoadColors();
			}
		return Restored;
		}

//===================================================================================
	}
