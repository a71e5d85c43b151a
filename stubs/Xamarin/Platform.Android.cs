// Stands in for Xamarin.Forms' Android platform (Xamarin.Forms.Platform.Android:
// FormsApplicationActivity and the renderers behind it): the Android platform assemblies are not
// available off the phone. LoadApplication sets the app going; the platform then does what the
// renderers do apart from drawing: it lays the shown page out on the screen, sends Appearing and
// Disappearing as pages come and go, passes Back to the pages, scrolls scroll views when asked,
// keeps the open alerts, action sheets and picker lists until they are answered, and keeps the
// toasts shown since the screen was last read.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms.Platform.Android
{
	public partial class FormsApplicationActivity : global::Android.App.Activity
	{
		private Application Application;
		private bool Started;
		private bool Paused;

		public Platform Platform { get; private set; }

		protected void LoadApplication(Application application)
		{
			if (application == null) throw new ArgumentNullException(nameof(application));
			Application.SetCurrentApplication(application);
			Application = application;
			Platform = new Platform(this, application);
		}

		protected override void OnStart()
		{
			base.OnStart();
			if (!Started)
			{
				Started = true;
				Application?.SendStart();
			}
		}

		protected override void OnResume()
		{
			base.OnResume();
			if (Paused)
			{
				Paused = false;
				Application?.SendResume();
			}
		}

		protected override void OnPause()
		{
			Paused = true;
			Application?.SendSleep();
			base.OnPause();
		}

		protected override void OnDestroy()
		{
			Platform?.Dispose();
			base.OnDestroy();
		}

		/// <summary>Back goes to the shown page first; the activity finishes only if no page handles it.</summary>
		public override void OnBackPressed()
		{
			if (Platform != null && Platform.SendBackPressed()) return;
			base.OnBackPressed();
		}
	}

	/// <summary>An alert, action sheet or picker list on the screen, waiting for one of its buttons (or items).</summary>
	public class OpenDialog
	{
		public string Title;
		public string Message;
		public string[] Buttons;
		/// <summary>A picker's selection list: its items, one of which Choose picks.</summary>
		public List<string> Items;
		internal Action<string> Answer;
		internal Action<int> Choose;
		internal Picker Picker;
	}

	public partial class Platform : IDisposable
	{
		private readonly global::Android.App.Activity Activity;
		private readonly Application Application;
		private readonly List<OpenDialog> Dialogs = new List<OpenDialog>();
		private readonly List<string> Toasts = new List<string>();
		private readonly List<NavigationPage> HookedPages = new List<NavigationPage>();
		private Page ShownPage;
		private bool SyncPosted;
		private bool Disposed;

		public Platform(global::Android.App.Activity activity, Application application)
		{
			Activity = activity;
			Application = application;

			MessagingCenter.Subscribe<Page, AlertArguments>(this, Page.AlertSignalName, OnAlert);
			MessagingCenter.Subscribe<Page, ActionSheetArguments>(this, Page.ActionSheetSignalName, OnActionSheet);
			MessagingCenter.Subscribe<object, string>(this, "Toast", OnToast);
			MessagingCenter.Subscribe<object>(this, "ToastsHidden", sender => { lock (Toasts) Toasts.Clear(); });

			Application.PropertyChanged += OnApplicationPropertyChanged;
			Application.ModalPushed += OnModalChanged;
			Application.ModalPopped += OnModalChanged;
			HookNavigation(Application.MainPage);
			PostSync();
		}

		public void Dispose()
		{
			Disposed = true;
			MessagingCenter.Unsubscribe<Page, AlertArguments>(this, Page.AlertSignalName);
			MessagingCenter.Unsubscribe<Page, ActionSheetArguments>(this, Page.ActionSheetSignalName);
			MessagingCenter.Unsubscribe<object, string>(this, "Toast");
			Application.PropertyChanged -= OnApplicationPropertyChanged;
			Application.ModalPushed -= OnModalChanged;
			Application.ModalPopped -= OnModalChanged;
			foreach (NavigationPage page in HookedPages) page.PropertyChanged -= OnNavigationPropertyChanged;
			HookedPages.Clear();
			Rendered.Clear();
		}

		/// <summary>The screen's size in density-independent units.</summary>
		public static Size ScreenSize
		{
			get
			{
				var metrics = new global::Android.Util.DisplayMetrics();
				return new Size(metrics.WidthPixels / metrics.Density, metrics.HeightPixels / metrics.Density);
			}
		}

		/// <summary>The page on the screen: the top modal page, or the main page, down to the page a navigation page shows.</summary>
		public Page CurrentPage
		{
			get
			{
				Page page = Application.MainPage;
				var modals = Application.NavigationProxy.ModalStack;
				if (modals.Count > 0) page = modals[modals.Count - 1];
				while (page is IPageContainer<Page> container && container.CurrentPage != null) page = container.CurrentPage;
				return page;
			}
		}

		private Page RootPage
		{
			get
			{
				var modals = Application.NavigationProxy.ModalStack;
				return modals.Count > 0 ? modals[modals.Count - 1] : Application.MainPage;
			}
		}

		public List<OpenDialog> OpenDialogs
		{
			get { lock (Dialogs) return Dialogs.ToList(); }
		}

		/// <summary>The toasts shown since the last call.</summary>
		public List<string> TakeToasts()
		{
			lock (Toasts)
			{
				List<string> shown = Toasts.ToList();
				Toasts.Clear();
				return shown;
			}
		}

		/// <summary>Presses the dialog button with this text; false if no open dialog has it.</summary>
		public bool Answer(string buttonText)
		{
			OpenDialog dialog;
			lock (Dialogs)
			{
				dialog = Dialogs.LastOrDefault(d => d.Buttons.Any(b => string.Equals(b, buttonText, StringComparison.OrdinalIgnoreCase)));
				if (dialog == null) return false;
				Dialogs.Remove(dialog);
			}
			dialog.Answer(dialog.Buttons.First(b => string.Equals(b, buttonText, StringComparison.OrdinalIgnoreCase)));
			return true;
		}

		/// <summary>Picks item Index of the open picker list; false if none is open or it has no such item.</summary>
		public bool Choose(int index)
		{
			OpenDialog dialog;
			lock (Dialogs)
			{
				dialog = Dialogs.LastOrDefault();
				if (dialog == null || dialog.Items == null || index < 0 || index >= dialog.Items.Count) return false;
				Dialogs.Remove(dialog);
			}
			dialog.Choose(index);
			return true;
		}

		internal bool SendBackPressed()
		{
			// Back closes an open dialog first, as on the phone (an alert's cancel button).
			OpenDialog dialog = null;
			lock (Dialogs)
			{
				if (Dialogs.Count > 0)
				{
					dialog = Dialogs[Dialogs.Count - 1];
					Dialogs.Remove(dialog);
				}
			}
			if (dialog != null)
			{
				dialog.Answer(null);
				return true;
			}

			Page root = RootPage;
			if (root == null) return false;
			if (root.SendBackButtonPressed()) return true;
			if (Application.NavigationProxy.ModalStack.Count > 0)
			{
				Application.MainPage.Navigation.PopModalAsync();
				return true;
			}
			return false;
		}

		private void OnAlert(Page sender, AlertArguments arguments)
		{
			List<string> buttons = new List<string>();
			if (arguments.Accept != null) buttons.Add(arguments.Accept);
			if (arguments.Cancel != null) buttons.Add(arguments.Cancel);
			OpenDialog dialog = new OpenDialog
			{
				Title = arguments.Title,
				Message = arguments.Message,
				Buttons = buttons.ToArray(),
				Answer = pressed => arguments.SetResult(pressed != null && pressed == arguments.Accept)
			};
			lock (Dialogs) Dialogs.Add(dialog);
		}

		private void OnActionSheet(Page sender, ActionSheetArguments arguments)
		{
			List<string> buttons = new List<string>();
			if (arguments.Destruction != null) buttons.Add(arguments.Destruction);
			if (arguments.Buttons != null) buttons.AddRange(arguments.Buttons);
			if (arguments.Cancel != null) buttons.Add(arguments.Cancel);
			OpenDialog dialog = new OpenDialog
			{
				Title = arguments.Title,
				Message = "",
				Buttons = buttons.ToArray(),
				Answer = pressed => arguments.SetResult(pressed ?? arguments.Cancel)
			};
			lock (Dialogs) Dialogs.Add(dialog);
		}

		// Android's picker renderer opens the picker's selection list when it takes focus, shown or
		// not; an item picked sets SelectedIndex (SelectedIndexChanged if it changes), and the list
		// closing, picked or cancelled, takes the focus away.
		private void OnPickerFocus(object sender, VisualElement.FocusRequestArgs args)
		{
			Picker picker = (Picker)sender;
			IElementController controller = picker;
			args.Result = true;
			lock (Dialogs) Dialogs.RemoveAll(d => d.Picker == picker);
			if (!args.Focus)
			{
				controller.SetValueFromRenderer(VisualElement.IsFocusedPropertyKey, false);
				return;
			}
			controller.SetValueFromRenderer(VisualElement.IsFocusedPropertyKey, true);
			OpenDialog dialog = new OpenDialog
			{
				Title = picker.Title,
				Message = "",
				Buttons = new[] { "Cancel" },
				Items = picker.Items.ToList(),
				Picker = picker,
				Answer = pressed => controller.SetValueFromRenderer(VisualElement.IsFocusedPropertyKey, false),
				Choose = index =>
				{
					controller.SetValueFromRenderer(Picker.SelectedIndexProperty, index);
					controller.SetValueFromRenderer(VisualElement.IsFocusedPropertyKey, false);
				}
			};
			lock (Dialogs) Dialogs.Add(dialog);
		}

		// Android's scroll view renderer scrolls to the position or element asked for, within the
		// content, and then reports the scroll finished (the task of ScrollToAsync ends).
		private void OnScrollTo(object sender, ScrollToRequestedEventArgs e)
		{
			ScrollView scroll = (ScrollView)sender;
			IScrollViewController controller = scroll;
			Point position = e.Mode == ScrollToMode.Element ? controller.GetScrollPositionForElement((VisualElement)e.Element, e.Position) : new Point(e.ScrollX, e.ScrollY);
			controller.SetScrolledPosition(Math.Max(0, Math.Min(position.X, scroll.ContentSize.Width - scroll.Width)), Math.Max(0, Math.Min(position.Y, scroll.ContentSize.Height - scroll.Height)));
			controller.SendScrollFinished();
		}

		private void OnToast(object sender, string text)
		{
			lock (Toasts) Toasts.Add(text);
		}

		private void OnApplicationPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (e.PropertyName == nameof(Application.MainPage))
			{
				HookNavigation(Application.MainPage);
				PostSync();
			}
		}

		private void OnModalChanged(object sender, EventArgs e)
		{
			foreach (Page page in Application.NavigationProxy.ModalStack) HookNavigation(page);
			PostSync();
		}

		private void HookNavigation(Page page)
		{
			if (page is NavigationPage navigation && !HookedPages.Contains(navigation))
			{
				HookedPages.Add(navigation);
				navigation.PropertyChanged += OnNavigationPropertyChanged;
			}
		}

		private void OnNavigationPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (e.PropertyName == NavigationPage.CurrentPageProperty.PropertyName) PostSync();
		}

		// The renderer switches pages after the navigation call has returned, on the main thread.
		private void PostSync()
		{
			if (SyncPosted) return;
			SyncPosted = true;
			MainThread.Post(Sync);
		}

		private void Sync()
		{
			SyncPosted = false;
			if (Disposed || Activity.IsFinishing) return;
			Page page = CurrentPage;
			if (page == ShownPage) return;

			Page previous = ShownPage;
			ShownPage = page;
			previous?.SendDisappearing();
			if (page == null) return;

			Size screen = ScreenSize;
			Page root = RootPage;
			Render(root);
			Render(page);
			// The screen less the status bar (24) and, under a navigation page, its title bar (56).
			double height = screen.Height - 24;
			root.Layout(new Rectangle(0, 0, screen.Width, height));
			if (page != root) page.Layout(new Rectangle(0, 0, screen.Width, height - 56));
			page.SendAppearing();
		}

		private readonly HashSet<Element> Rendered = new HashSet<Element>();

		// A renderer is made for each element shown, and for each one added to it later; with one
		// the element is platform enabled (it can be measured, its page can show alerts).
		private void Render(Element element)
		{
			if (element is VisualElement visual) visual.IsPlatformEnabled = true;
			if (element is Picker picker && Rendered.Add(picker)) ((IVisualElementController)picker).FocusChangeRequested += OnPickerFocus;
			if (element is ScrollView scroll && Rendered.Add(scroll)) ((IScrollViewController)scroll).ScrollToRequested += OnScrollTo;
			if (element is Page && Rendered.Add(element))
			{
				element.DescendantAdded += (sender, e) => Render(e.Element);
			}
			foreach (Element child in ((IElementController)element).LogicalChildren.ToList())
			{
				Render(child);
			}
		}
	}
}
