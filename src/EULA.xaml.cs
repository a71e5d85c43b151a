using System;
using Xamarin.Forms;

namespace FennoVan
{
	public partial class EULA : ContentPage
	{
		private CheckBox AgreeCheckBox;

		public EULA()
		{
			InitializeComponent();
			InitializeComponents();

			AppBase.AllowTouch = true;
			AppBase.AllowGestures = false;
		}

		private void InitializeComponents()
		{
			BackgroundColor = AppColor.Background;

			ControlsBase.ShowTitle(this, App.Pages.EULA);

			ControlsBase.SetControl(EULATitle, Language.Base.EULA_Title, TextSizes.TextBody);
			EULAText.Source = new HtmlWebViewSource
			{
				Html = Helper.GetAppFileStream(Language.Base.EULA_FileName).ReadToEnd()
			};

			AgreeCheckBox = ControlsBase.GetCheckBoxLeft(AgreeCheckLayout, Language.Base.EULA_Agree, "", TextSizes.TextToast);
			AgreeCheckBox.CheckTitle.TextColor = Color.Green;

			AcceptButton.Text = Language.Base.EULA_Decline;
		}

		private void AgreeCheck_Checked(object sender, EventArgs e)
		{
			// The tap lands on the layout, not the checkbox itself, so the checked state is
			// flipped here by hand; the button caption then mirrors it.
			AgreeCheckBox.IsChecked = !AgreeCheckBox.IsChecked;

			if (AgreeCheckBox.IsChecked)
				AcceptButton.Text = Language.Base.EULA_Accept;
			else
				AcceptButton.Text = Language.Base.EULA_Decline;
		}

		private void AcceptButton_Clicked(object sender, EventArgs e)
		{
			// The button caption doubles as the agreement state: only the accept text proceeds,
			// anything else closes the app.
			if (AcceptButton.Text == Language.Base.EULA_Accept)
			{
				// Touch and the button are disabled before navigating so a second tap cannot push
				// another splash page.
				AppBase.AllowTouch= false;
				AcceptButton.Opacity = 0.2;
				AcceptButton.IsEnabled = false;

				Navigation.PushAsync(new Splash());
			}
			else
			{
				DalleLor.DeviceHelper.KillApp();
			}
		}
	}
}
