/*
 * Lists downloadable dashes from the database ten rows at a time and installs the one the user
 * taps. ShowPage reads the total count, then GetDashes fetches the current StartRow..EndRow window
 * and builds one DashLayout per row. Next and Prev shift that window and fetch again, and
 * SetButtons sets the button labels from the rows left. Tapping a DashLayout calls the static
 * DownloadDash, which backs up the current dash, asks the user to confirm, fetches the dash file
 * and gauge images, writes them, reinitialises App.VehicleDash and restores the backup if any step
 * fails.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using Xamarin.Forms;
using System.Linq;
using System.Runtime.CompilerServices;

namespace FennoVan
{
	public partial class DashDownload : AsyncBasePage
	{
		/// <summary>
		/// Page size: each Next or Prev moves the window by this many rows, and button labels show
		/// at most this count.
		/// </summary>
		const int RowIncrement = 10;

		/// <summary>
		/// StartRow and EndRow form a 1-based inclusive window, starting as rows 1 to 10.
		/// </summary>
		int StartRow = 1;
		int EndRow = RowIncrement;
		/// <summary>
		/// Total row count read in ShowPage; EndRow is clamped to it.
		/// </summary>
		int NofDashes;

		Database.DashesClass[] Dashes;

		/// <summary>
		/// Set when the page disappears; GetDashes checks it before building each row.
		/// </summary>
		bool CancelDownload = false;

		/// <summary>
		/// Stops a second GetDashes call from starting while one is running.
		/// </summary>
		bool IsRetrievingDashes = false;

		/// <summary>
		/// Static so that every DashLayout on the page shares it, letting the out-of-memory alert
		/// appear only once; Initialize resets it.
		/// </summary>
		static bool NotEnoughMemory = false;

		public DashDownload()
		{
			InitializeComponent();

			Initialize();
		}

		public void Initialize()
		{
			NotEnoughMemory = false;
		}

		// Called after the __Page has been loaded
		public override async Task<bool> OnStart()
		{
			if (!await base.OnStart())
				return false;

			// Start work is handed to OnResume once the base start succeeds.
			await OnResume();
			return true;
		}

		// Called when the app is moving in the background with another app in the foreground
		public override async Task<bool> OnDisappearingAsync()
		{
			try
			{
				// Unless the disappearance is ignored, this stops both the list building and any
				// database download in progress.
				if (!App.IgnoreDisappearing(IsPageLoaded))
				{
					CancelDownload = true;

					if (Database.IsDownloading)
						Database.CancelDownload = true;
				}

				if (!await base.OnDisappearingAsync())
					return false;

				return true;
			}
			catch (Exception ex)
			{
				await RaiseSystemError("OnDisappearingAsync - " + App.CurrentPage.ClassId, ex);
				return false;
			}
		}

		// Method called when the page is about to be shown and its resources can be assigned
		public override async Task ShowPage(ContentPage ContentPage)
		{
			await base.ShowPage(this);

			// load the text resource
			Controls.SetRowHeader(DashDownloadTitle, Language.Base.Dash_DownLoad_Title, TextSizes.TextBody);

			// initialize buttons and layout
			NextButton.SetProperties(Language.Base.Dash_Download_Next, 25);
			PrevButton.SetProperties(Language.Base.Dash_Download_Prev, 25);

			// The count is needed before GetDashes because it is passed to the query and used by
			// SetButtons; zero is treated as a database error and the user is sent back.
			NofDashes = Database.GetNofDashes();

			if (NofDashes == 0)
			{
				await App.Alert.ShowAlert(Language.Base.Home_DashDownload, Language.Base.Dash_DownLoad_DBError, 0, 0, true);
				await App.NavigateBack();
				return;
			}

			await GetDashes();
		}

		// Connect to the VIN data
		public override async Task<bool> ConnectData
		(
			bool ForceMonitoring = false,
			bool ForceShowVehicleVIN = false,
			bool IsReconnectingData = false,
			bool IsMoreDataToConnect = true
		)
		{
			// Always passes false for IsMoreDataToConnect, whatever the caller gave.
			if (!await base.ConnectData(ForceMonitoring, ForceShowVehicleVIN, IsReconnectingData, false))
				return false;

			return true;
		}

		private async Task GetDashes()
		{
			if (IsRetrievingDashes)
				return;

			IsRetrievingDashes = true;

			try
			{
				// A null result is treated as a database error.
				Dashes = await Database.GetDashes(StartRow, EndRow, NofDashes);

				if (Dashes == null)
				{
					await App.Alert.ShowAlert(Language.Base.Home_DashDownload, Language.Base.Dash_DownLoad_DBError, 0, 0, true);
					await App.NavigateBack();
					return;
				}

				DashPickerLayout.Children.Clear();
				// The list stays disabled while it is rebuilt and is enabled again only after the
				// scroll back to the top.
				DashPickerLayout.IsEnabled = false;

				for (int x = 0; x < Dashes.Length; x++)
				{
					// Returning here leaves the list disabled and the buttons unchanged; finally
					// still clears the busy flag.
					if (CancelDownload)
						return;

					StackLayout DashLayout = new DashLayout(Dashes[x]);

					DashPickerLayout.Children.Add(DashLayout);

					// Replaces the array slot with an empty object once the layout holds its own
					// reference to the row.
					Dashes[x] = new Database.DashesClass();
				}

				await Controls.ScrollToTop(PageScrollView);
				DashPickerLayout.IsEnabled = true;

				SetButtons();
			}
			catch (Exception ex)
			{
				// Exceptions are reported, not rethrown.
				await Email.SendNotification("DashDownload GetDashes", ex);
			}
			finally
			{
				IsRetrievingDashes = false;
			}
		}

		public static async Task<bool> DownloadDash(object SelectedDash)
		{
			DashCustomize.IsDownloadingDash = true;

			DashDownload.DashLayout DashLayout = (DashDownload.DashLayout)SelectedDash;

			await App.DisablePage();

			// The backup is restored only when the download returns false; by then the inner
			// method has already cleared VehicleDash.
			App.VehicleDash.Dash.Backup();

			bool DownloadSuccessful = await DownloadDash(DashLayout.Dash.Id, DashLayout.Dash.Name);

			await App.EnablePage();

			if (!DownloadSuccessful)
				await App.VehicleDash.Dash.Restore();

			DashCustomize.IsDownloadingDash = false;
			return DownloadSuccessful;
		}

		private static async Task<bool> DownloadDash(Guid DashId, string DashName)
		{
			// Name plus Id, used only in log and notification text.
			string DashFullName = DashName + "-" + DashId.ToString();

			string ConfirmMessage = Language.Base.Dash_DownLoad_Confirm.Replace("#DashName#", DashName);

			// Adds a replace warning when gauges already exist.
			if (App.VehicleDash.GaugesExist)
					ConfirmMessage += Language.Base.Dash_DownLoad_Replace;

			bool ConfirmInstall = await App.Alert.ShowConfirmAlertYesNo(Language.Base.Home_DashDownload, ConfirmMessage, 0, 0);
			if (!ConfirmInstall)
				return false;

			App.Alert.ShowInfoMessage(Language.Base.Dash_Download_Downloading, true);

			// GetDash fills FileBytes through ref; a false result aborts before anything is
			// written.
			byte[] FileBytes = new byte[0];

			// get the Dash File
			if (!Database.GetDash(DashId, ref FileBytes))
			{
				EventLog.LogMessage("DashDownLoad Database.GetDash failed for Dash " + DashFullName, false);
				await App.Alert.ShowAlert(Language.Base.Home_DashDownload, Language.Base.Dash_DownLoad_Failed + Language.Base.Common_ContactSupport, 0, 0, true);
				return false;
			}

			// get the gauge images 
			Database.DashImageClass[] DashImages = new Database.DashImageClass[0];
			if (!Database.GetDashImages(DashId, ref DashImages))
			{
				EventLog.LogMessage("DashDownLoad Database.GetDashImages failed for Dash " + DashFullName, false);
				await App.Alert.ShowAlert(Language.Base.Home_DashDownload, Language.Base.Dash_DownLoad_Failed + Language.Base.Common_ContactSupport, 0, 0, true);
				return false;
			}

			// write the files from the downloaded bytes and validate
			bool DownloadSuccessful;
			string AlertMessage;

			try
			{
				Helper.WriteFileBytes(App.VehicleDash.Dash.FolderPath, App.VehicleDash.Dash.FileFullName, FileBytes, true);

				if (DashImages != null)
				{
					foreach (Database.DashImageClass DashImage in DashImages)
					{
						// Each image name must resolve inside the gauges folder; a name such as
						// "../x.png" throws, and the catch below turns that into the failure
						// alert, although images written earlier stay on disk.
						if (!IsInsideFolder(BfVehicleDash.GaugesImagePath, DashImage.FileName))
							throw new InvalidDataException("Invalid gauge image file name " + DashImage.FileName);

						Helper.WriteFileBytes(BfVehicleDash.GaugesImagePath, DashImage.FileName, DashImage.Image, true);
					}
				}

				// Initialize loads the files just written, and its result decides whether the
				// download succeeded.
				DownloadSuccessful = await App.VehicleDash.Initialize();

				if (DownloadSuccessful)
				{
					App.VehicleDash.Data.AutoResizeDash = false;
					AlertMessage = Language.Base.Dash_DownLoad_Success.Replace("#DashName#", DashName);

					if (App.VehicleDash.IsDataConverted)
						AlertMessage += Language.Base.Dash_Common_DashConverted;
				}
				else
				{
					await Email.SendNotification("DashDownLoad Initialize failed for Dash " + DashFullName + ".");

					AlertMessage = Language.Base.Dash_DownLoad_Failed + Language.Base.Common_ContactSupport;
				}
			}
			catch (Exception ex)
			{
				EventLog.LogMessage("DashDownLoad Exception for Dash " + DashFullName, ex, false, false, false, false);

				AlertMessage = Language.Base.Dash_DownLoad_Failed + Language.Base.Common_ContactSupport;
				DownloadSuccessful = false;
			}

			if (DownloadSuccessful)
			{
				// Joins the first three MinimumVersion elements, so {2,1,0} becomes "2.1.0"; the
				// string is used only in the incompatibility message.
				string AppMinimumVersion = App.VehicleDash.Data.MinimumVersion[0].ToString() + "." +
					App.VehicleDash.Data.MinimumVersion[1].ToString() + "." +
					App.VehicleDash.Data.MinimumVersion[2].ToString();

				if (!App.VehicleDash.IsAppCompatible)
				{
					EventLog.LogMessage("DashDownLoad Dash " + DashFullName + " is Not App Compatible, Dash Minimum Version=" + AppMinimumVersion + ".", false);

					AlertMessage = Language.Base.Dash_Common_NotAppCompatible.Replace("#AppVersion#", AppMinimumVersion);

					DownloadSuccessful = false;
				}
			}

			await App.Alert.ShowAlert(Language.Base.Home_DashDownload, AlertMessage, 0, 0, true);

			// The alert is shown first and VehicleDash is cleared afterwards.
			if (!DownloadSuccessful)
				await App.VehicleDash.Clear();

			return DownloadSuccessful;
		}

		// Returns true when the file name resolves to a location inside the folder
		private static bool IsInsideFolder(string FolderPath, string FileName)
		{
			// An empty folder falls back to the current directory, and GetFullPath resolves ".."
			// segments in both paths before they are compared.
			string BasePath = Path.GetFullPath(string.IsNullOrEmpty(FolderPath) ? "." : FolderPath);
			string FullPath = Path.GetFullPath(Path.Combine(BasePath, FileName));

			// The trailing separator keeps a sibling folder from passing the prefix test: base
			// "/a/img" with file "../img2/x" gives "/a/img2/x", which does not start with
			// "/a/img/". The comparison is ordinal and therefore case-sensitive.
			if (!BasePath.EndsWith(Path.DirectorySeparatorChar.ToString()))
				BasePath += Path.DirectorySeparatorChar;

			return FullPath.StartsWith(BasePath, StringComparison.Ordinal);
		}

		// Event handler for the Next Button
		async void NextButton_Clicked(object sender, EventArgs e)
		{
			// Ignores clicks unless this page is the current one.
			if (App.CurrentPage.ClassId != this.ClassId)
				return;

			EnableButtons(false);

			// With NofDashes 25 the window goes 1-10, then 11-20, then 21-30, which is clamped to
			// 21-25.
			StartRow += RowIncrement;
			EndRow += RowIncrement;

			if (EndRow > NofDashes)
				EndRow = NofDashes;

			await GetDashes();

			EnableButtons(true);
		}

		// Event handler for the Prev Button
		async void PrevButton_Clicked(object sender, EventArgs e)
		{
			if (App.CurrentPage.ClassId != this.ClassId)
				return;

			EnableButtons(false);

			// A short, clamped last page cannot simply be shifted back: 21-25 becomes EndRow 20
			// and StartRow 11, while a full window such as 11-20 just shifts to 1-10.
			if ((EndRow - StartRow) < RowIncrement)
				EndRow = StartRow - 1;
			else
				EndRow -= RowIncrement;

			StartRow -= RowIncrement;

			await GetDashes();

			EnableButtons(true);
		}

		private void SetButtons()
		{
			// Counts the rows after the window; Next shows min(LeftNext, 10), so 25 rows with
			// EndRow 20 gives "Next" plus 5.
			int LeftNext = NofDashes- EndRow;

			NextButton.IsVisible = LeftNext > 0;

			if (NextButton.IsVisible)
			{
				if (LeftNext < RowIncrement)
					NextButton.Text = Language.Base.Dash_Download_Next + LeftNext;
				else
					NextButton.Text = Language.Base.Dash_Download_Next + RowIncrement;
			}

			// Shown only once StartRow is past the first page, that is 11 or more.
			PrevButton.IsVisible = StartRow > RowIncrement;

			if (PrevButton.IsVisible) 
				PrevButton.Text = Language.Base.Dash_Download_Prev + RowIncrement;
		}

		private void EnableButtons(bool Enable)
		{
			NextButton.IsEnabled = Enable;
			PrevButton.IsEnabled = Enable;
		}

		public class DashLayout : StackLayout
		{
			StackLayout DataLayout;
			Label TitleLabel;
			Label TextLabel;
			Image ScreenshotImage;
			BoxView Separator;

			public Database.DashesClass Dash;

			public DashLayout(Database.DashesClass Dash)
			{
				// Kept public because DownloadDash reads Id and Name through the tapped layout.
				this.Dash = Dash;

				Orientation = StackOrientation.Vertical;
				HorizontalOptions = LayoutOptions.StartAndExpand;

				AddDataLayout(Language.Base.Dash_DownLoad_Name, Dash.Name);
				AddDataLayout(Language.Base.Dash_DownLoad_Email, Dash.EmailAddress);

				string Device = Dash.DeviceType + " " + Dash.DeviceMake + " " + Dash.DeviceModel;
				AddDataLayout(Language.Base.Dash_DownLoad_Device, Device);

				// Passing empty text adds only the Notes header; the notes themselves go in the
				// full-width label below.
				AddDataLayout(Language.Base.Dash_DownLoad_Notes, "");

				TextLabel = new Label();
				Controls.SetRowText(TextLabel, Dash.Notes, TextSizes.TextBody, 100, 1);
				Children.Add(TextLabel);

				Separator = new BoxView();
				Separator.HeightRequest = 2;
				Separator.Color = Color.Black;
				Children.Add(Separator);

				ScreenshotImage = new Image();
				ScreenshotImage.VerticalOptions = LayoutOptions.Start;
				ScreenshotImage.HorizontalOptions = LayoutOptions.Center;
 				// The lambda reads Dash.Screenshot each time the stream is opened.
 				ScreenshotImage.Source = ImageSource.FromStream(() => { return new MemoryStream(Dash.Screenshot); });
				ScreenshotImage.SizeChanged += ScreenshotImage_SizeChanged;

				Children.Add(ScreenshotImage);

				Separator = new BoxView();
				Separator.HeightRequest = 10;
				Separator.Color = Color.Black;
				Children.Add(Separator);

				TapGestureRecognizer tapGestureRecognizer = new TapGestureRecognizer();
				tapGestureRecognizer.NumberOfTapsRequired = 1;
				// The sender of Tapped is this layout, which DownloadDash casts back.
				tapGestureRecognizer.Tapped += DashLayout_Clicked;
				GestureRecognizers.Add(tapGestureRecognizer);
			}

			private void AddDataLayout(string Title, string Text)
			{
				DataLayout = new StackLayout();
				DataLayout.Orientation = StackOrientation.Horizontal;
				DataLayout.HorizontalOptions = LayoutOptions.FillAndExpand;
				DataLayout.Padding = new Thickness(0, -5, 0, 0);

				TitleLabel = new Label();
				Controls.SetRowTitle(TitleLabel, Title, TextSizes.TextBody, 20);
				DataLayout.Children.Add(TitleLabel);

				// Empty text gets no value label, so the title stands alone.
				if (Text != "")
				{
					TextLabel = new Label();
					Controls.SetRowText(TextLabel, Text, TextSizes.TextBody, 80);
					DataLayout.Children.Add(TextLabel);
				}

				Children.Add(DataLayout);
			}

			// Event handler for tap of layout
			private async void DashLayout_Clicked(object sender, EventArgs e)
			{
				// Navigates back only after a successful install.
				if (!await DownloadDash(sender))
					return;

				await App.NavigateBack();
			}

			// Event handler for the SizeChanged, reloads the image once it has been sized
			private async void ScreenshotImage_SizeChanged(object sender, EventArgs e)
 			{
				try
				{
					Image Screenshot = (Image)sender;

					// Waits until the image has a real width before reloading.
					if (Screenshot.Width <= 1)
						return;

					// ClassId acts as a marker so each image reloads only once; later SizeChanged
					// events return here.
					if (Screenshot.ClassId == "Resized")
						return;

					Screenshot.ClassId = "Resized";

					// The bytes are copied into a local before the field is emptied, so the new
					// stream still has data to read.
					byte[] ImageBytes = Dash.Screenshot;

					Screenshot.Source = ImageSource.FromStream(() => new MemoryStream(ImageBytes));

					Dash.Screenshot = new byte[0];
				}
				catch (Exception ex)
				{
					// An allocation failure is recognised by its message text; the static flag
					// limits the alert to one per page.
					if (ex.Message.Contains("Failed to allocate"))
					{
						if (!DashDownload.NotEnoughMemory)
						{
							DashDownload.NotEnoughMemory = true;
							EventLog.LogMessage("DashDownLoad ScreenshotImage_SizeChanged", ex, true);
							await App.Alert.ShowAlert(Language.Base.Home_DashDownload, Language.Base.Dash_Customize_DownloadMemory, 0, 0, true);
						}
					}
					else
					{
						await Email.SendException("DashDownLoad ScreenshotImage_SizeChanged", ex);
					}

					// Any error leaves the placeholder image in place of the screenshot.
					ScreenshotImage.Source = App.NoImageSource;
				}
			}
		}
	}
}
