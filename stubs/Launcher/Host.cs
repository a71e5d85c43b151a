// Stands in for Android's start of the app and its screen: it creates the activity the app marks
// [Activity(MainLauncher = true)], runs its lifecycle as Android does (OnCreate, OnStart, OnResume;
// OnPause, OnStop, OnDestroy when it finishes), gives the stand-in devices their input and shows
// the pages as text. Used by Program.cs (stdin/stdout) and by tests in-process.
//
// API (tests):
//   Host host = Host.Start("--storage", dir, "--vehicle", file, ...);   // options as on the command line
//   string screen = host.Command("tap Accept");   // runs one command, lets the app settle, returns Screen()
//   string screen = host.Screen();                // the current page as text
//   bool shown = host.WaitFor("Home", 10);        // polls the screen until it holds the text (bounded wait)
//   host.Ended                                    // the app has finished (Back on Home, quit, or killed)
//   host.Quit(); / host.Dispose();                // ends the app as leaving it does (OnPause, OnStop, OnDestroy)
//   host.Crashes                                  // exceptions no app code caught on the main thread
// Options: --storage DIR (the phone's external storage), --vehicle FILE (the adapter's vehicle file;
// without it no adapter is found), --gps LAT,LON (the phone's position), --places FILE (the address
// table for reverse geocoding), --set Field=Value (a StorageXml setting written to the storage before
// the app starts; may repeat).
// Commands: tap N|TEXT, type N TEXT, pick N INDEX (or pick INDEX in an open picker list), answer TEXT,
// back, swipe left|right, wait SECONDS, screen, quit; and the phone's and truck's state: gps LAT,LON
// (the phone moves), drive KM (the truck covers KM), key off|on (the truck's ignition), adapter
// off|on (out of range and back). TEXT picks the first tappable line showing it (an image button shows its file name,
// e.g. [trip48.png]). Touches go through the activity (the app may block them) and an open alert
// takes them until it is answered; Back closes an open alert first.
// Screen: the page title, one numbered line per visible control in tree order, then open alerts
// ("! Alert: ...") and toasts shown since the last screen ("~ Toast: ...").
// The app keeps its state in statics, as it does in its phone process: a second Start in the same
// process is the app started again in the same process (the storage folder stays the first one);
// the activity of a start still running is finished first.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

namespace Launcher
{
	public class Host : IDisposable
	{
		private global::Android.App.Activity Activity;
		private readonly List<Line> Lines = new List<Line>();
		private long TouchClock;
		private volatile bool _Ended;
		private Action<int> OnKilled;

		/// <summary>The app has finished: Back past its last page, quit, or it killed its process.</summary>
		public bool Ended { get { return _Ended; } }

		/// <summary>Exceptions no app code caught on the main thread (the phone would show a crash).</summary>
		public readonly List<Exception> Crashes = new List<Exception>();

		private class Line
		{
			public string Text;
			public View View;
			public object Item;
		}

		private static Host Current;

		/// <summary>
		/// Starts the app. The activity of an earlier start still running is finished first (one
		/// phone, one screen); the app's statics stay, as in its phone process.
		/// </summary>
		public static Host Start(params string[] args)
		{
			if (Current != null && !Current.Ended) Current.Quit();
			Host host = new Host();
			Current = host;
			host.Launch(args);
			return host;
		}

		private void Launch(string[] args)
		{
			// The servers the app reaches are the stand-ins on this machine (stubs/Servers, the mail
			// server), never the addresses the code names; --set may point them elsewhere.
			List<KeyValuePair<string, string>> settings = new List<KeyValuePair<string, string>>
			{
				new KeyValuePair<string, string>("DBServer", "127.0.0.1,14330"),
				new KeyValuePair<string, string>("DBServerAlt", "127.0.0.1,14330"),
				new KeyValuePair<string, string>("WebURL", "http://127.0.0.1:18080/"),
				new KeyValuePair<string, string>("PlacesURL", "http://127.0.0.1:18081/"),
				new KeyValuePair<string, string>("EmailServer", "127.0.0.1"),
				new KeyValuePair<string, string>("EmailPort", "2525"),
				new KeyValuePair<string, string>("EmailSsl", "false"),
			};
			string vehicle = null;
			for (int i = 0; i < args.Length; i++)
			{
				string value = i + 1 < args.Length ? args[i + 1] : "";
				switch (args[i])
				{
					case "--storage": global::Android.OS.Environment.ExternalStoragePath = value; i++; break;
					case "--vehicle": vehicle = value; i++; break;
					case "--gps":
						if (!SetPosition(value)) throw new ArgumentException("--gps wants LAT,LON: " + value);
						i++;
						break;
					case "--places": global::Xamarin.Forms.Maps.Geocoder.LoadAddressTable(value); i++; break;
					case "--set":
						int equals = value.IndexOf('=');
						if (equals < 0) throw new ArgumentException("--set wants Field=Value: " + value);
						settings.Add(new KeyValuePair<string, string>(value.Substring(0, equals), value.Substring(equals + 1)));
						i++;
						break;
					default: throw new ArgumentException("Unknown option: " + args[i]);
				}
			}
			// Without a vehicle file no adapter is in range.
			global::Stubs.Adapter.SimulatedAdapter.VehicleFile = vehicle;
			WriteSettings(settings);

			// Android: find the MainLauncher activity in the app, create it and bring it up.
			Assembly app = Assembly.Load("FennoVan");
			Type launcher = app.GetTypes().First(type =>
			{
				var attribute = type.GetCustomAttribute<global::Android.App.ActivityAttribute>();
				return attribute != null && attribute.MainLauncher;
			});

			MainThread.Start();
			MainThread.UnhandledException += OnCrash;
			OnKilled = pid => End();
			global::Android.OS.Process.Killed += OnKilled;

			Run(() =>
			{
				Activity = (global::Android.App.Activity)Activator.CreateInstance(launcher);
				Activity.Finished += (sender, e) => MainThread.Post(Destroy);
				Activity.PerformCreate(null);
				Activity.PerformStart();
				Activity.PerformResume();
			});
			Settle();
		}

		// Puts the phone at LAT,LON, as a GPS fix arriving; false if the text is not a position.
		private static bool SetPosition(string value)
		{
			string[] position = value.Split(',');
			double latitude, longitude;
			if (position.Length != 2 || !double.TryParse(position[0], NumberStyles.Float, CultureInfo.InvariantCulture, out latitude)
				|| !double.TryParse(position[1], NumberStyles.Float, CultureInfo.InvariantCulture, out longitude)) return false;
			global::Xamarin.Geolocation.Geolocator.SetDevicePosition(latitude, longitude);
			return true;
		}

		// Writes --set values into the app's storage (Storage.xml in the app's folder) before it starts.
		private static void WriteSettings(List<KeyValuePair<string, string>> settings)
		{
			// The app's folder in the storage, named after its product as AppData.Initialize names it.
			string product = typeof(FennoVan.AppData).Assembly.GetCustomAttribute<AssemblyProductAttribute>().Product;
			string appPath = System.IO.Path.Combine(global::Android.OS.Environment.ExternalStorageDirectory.Path, product);
			System.IO.Directory.CreateDirectory(appPath);
			FennoVan.StorageXml storage = FennoVan.AppData.Storage ?? new FennoVan.StorageXml(appPath);
			foreach (var setting in settings)
			{
				FieldInfo field = typeof(FennoVan.StorageXml.DataStructure).GetField(setting.Key);
				PropertyInfo property = typeof(FennoVan.StorageXml.DataStructure).GetProperty(setting.Key);
				if (field == null && (property == null || !property.CanWrite)) throw new ArgumentException("No such setting: " + setting.Key);
				Type type = field != null ? field.FieldType : property.PropertyType;
				object value = type.IsEnum ? Enum.Parse(type, setting.Value, true) : Convert.ChangeType(setting.Value, type, CultureInfo.InvariantCulture);
				if (field != null) field.SetValue(storage.Data, value);
				else property.SetValue(storage.Data, value);
			}
			storage.Save();
		}

		private void OnCrash(Exception e)
		{
			lock (Crashes) Crashes.Add(e);
			Console.Error.WriteLine("Unhandled exception on the main thread: " + e);
		}

		// The activity finishes: Android pauses, stops and destroys it.
		private void Destroy()
		{
			if (_Ended) return;
			Activity.PerformPause();
			Activity.PerformStop();
			Activity.PerformDestroy();
			End();
		}

		private void End()
		{
			if (_Ended) return;
			_Ended = true;
			global::Android.OS.Process.Killed -= OnKilled;
			MainThread.UnhandledException -= OnCrash;
		}

		public void Dispose()
		{
			Quit();
		}

		public void Quit()
		{
			if (_Ended) return;
			Run(() =>
			{
				Activity.Finish();
			});
			Settle();
		}

		// Lets the main thread run what the last step queued (navigation, appearing, posted work).
		private void Settle()
		{
			for (int i = 0; i < 3; i++)
			{
				MainThread.WaitIdle(TimeSpan.FromSeconds(5));
				Thread.Sleep(20);
			}
		}

		private Platform Platform
		{
			get { return (Activity as FormsApplicationActivity)?.Platform; }
		}

		public bool WaitFor(string text, double seconds)
		{
			DateTime end = DateTime.UtcNow.AddSeconds(seconds);
			while (true)
			{
				if (Screen().Contains(text)) return true;
				if (DateTime.UtcNow > end) return false;
				Thread.Sleep(100);
			}
		}

		public string Command(string command)
		{
			command = (command ?? "").Trim();
			string verb = command.Split(' ')[0].ToLowerInvariant();
			string rest = command.Length > verb.Length ? command.Substring(verb.Length).Trim() : "";
			string error = null;

			if (_Ended && verb != "screen" && verb != "quit" && verb != "wait" && verb != "")
			{
				return "(the app has ended)\n";
			}

			// An open alert takes the touches until it is answered, as a dialog does on the phone; an
			// open picker list takes a pick of one of its items.
			OpenDialog top = Platform != null ? Platform.OpenDialogs.LastOrDefault() : null;
			if ((verb == "tap" || verb == "type" || verb == "pick" || verb == "swipe") && top != null && !(verb == "pick" && top.Items != null))
			{
				return "? answer the alert first\n" + Screen();
			}

			try
			{
				error = Run(verb, rest);
			}
			catch (TimeoutException e)
			{
				error = e.Message;
			}
			Settle();
			string screen = Screen();
			return error == null ? screen : "? " + error + "\n" + screen;
		}

		private string Run(string verb, string rest)
		{
			string error = null;
			switch (verb)
			{
				case "": case "screen": break;
				case "tap": error = Tap(rest); break;
				case "type":
				{
					string[] parts = rest.Split(new[] { ' ' }, 2);
					error = Type(parts[0], parts.Length > 1 ? parts[1] : "");
					break;
				}
				case "pick":
				{
					string[] parts = rest.Split(' ');
					OpenDialog list = Platform != null ? Platform.OpenDialogs.LastOrDefault(d => d.Items != null) : null;
					if (list != null)
					{
						int item;
						bool chosen = false;
						if (parts.Length == 1 && int.TryParse(parts[0], out item)) Run(() => chosen = Platform.Choose(item));
						if (!chosen) error = "pick wants INDEX of the open list";
					}
					else error = parts.Length < 2 ? "pick wants N INDEX" : Pick(parts[0], parts[1]);
					break;
				}
				case "answer":
				{
					bool answered = false;
					Run(() => answered = Platform != null && Platform.Answer(rest));
					if (!answered) error = "no open alert has the button " + rest;
					break;
				}
				case "back": Run(() => Activity.OnBackPressed()); break;
				case "swipe": error = Swipe(rest.ToLowerInvariant()); break;
				case "wait":
				{
					double seconds;
					if (!double.TryParse(rest, NumberStyles.Float, CultureInfo.InvariantCulture, out seconds)) error = "wait wants SECONDS";
					else Thread.Sleep(TimeSpan.FromSeconds(seconds));
					break;
				}
				case "quit": Quit(); break;
				case "gps":
					if (!SetPosition(rest)) error = "gps wants LAT,LON";
					break;
				case "drive":
				{
					double km;
					if (!double.TryParse(rest, NumberStyles.Float, CultureInfo.InvariantCulture, out km) || km < 0) error = "drive wants KM";
					else global::Stubs.Adapter.SimulatedAdapter.Drive(km);
					break;
				}
				case "key":
				case "adapter":
					if (rest != "on" && rest != "off") { error = verb + " wants on or off"; break; }
					if (verb == "key") global::Stubs.Adapter.SimulatedAdapter.SetKey(rest == "on");
					else global::Stubs.Adapter.SimulatedAdapter.SetInRange(rest == "on");
					break;
				default: error = "unknown command: " + verb; break;
			}
			return error;
		}

		// The host's calls on the main thread, given up (as Android's "not responding") after 30 s.
		private static void Run(Action action)
		{
			if (!MainThread.Invoke(action, TimeSpan.FromSeconds(30))) throw new TimeoutException("the app is not responding");
		}

		// ----- Touch -----

		private Line Find(string target)
		{
			int number;
			if (int.TryParse(target, out number)) return number >= 1 && number <= Lines.Count ? Lines[number - 1] : null;
			Line exact = Lines.FirstOrDefault(line => IsTappable(line) && string.Equals(ShownText(line), target, StringComparison.OrdinalIgnoreCase));
			return exact ?? Lines.FirstOrDefault(line => IsTappable(line) && ShownText(line).IndexOf(target, StringComparison.OrdinalIgnoreCase) >= 0)
				?? Lines.FirstOrDefault(line => ShownText(line).IndexOf(target, StringComparison.OrdinalIgnoreCase) >= 0);
		}

		private static string ShownText(Line line)
		{
			int colon = line.Text.IndexOf(": ");
			return colon < 0 ? line.Text : line.Text.Substring(colon + 2);
		}

		private static bool IsTappable(Line line)
		{
			return line.View is Button || TapGesture(line.View) != null;
		}

		private static TapGestureRecognizer TapGesture(Element element)
		{
			for (Element e = element; e != null && !(e is Page); e = e.Parent)
			{
				if (e is View view)
				{
					TapGestureRecognizer tap = view.GestureRecognizers.OfType<TapGestureRecognizer>().FirstOrDefault();
					if (tap != null) return tap;
				}
			}
			return null;
		}

		private static View TapTarget(Element element)
		{
			for (Element e = element; e != null && !(e is Page); e = e.Parent)
			{
				if (e is View view && view.GestureRecognizers.OfType<TapGestureRecognizer>().Any()) return view;
			}
			return null;
		}

		private static bool IsEnabled(View view)
		{
			for (Element e = view; e != null; e = e.Parent)
			{
				if (e is VisualElement visual && !visual.IsEnabled) return false;
			}
			return true;
		}

		// A touch goes through the activity first, as on the phone: while the app blocks touch it
		// goes no further.
		private bool Touch(View view)
		{
			float density = new global::Android.Util.DisplayMetrics().Density;
			Rectangle bounds = view.Bounds;
			double x = bounds.Width / 2, y = bounds.Height / 2;
			for (Element e = view; e is VisualElement visual && !(e is Page); e = e.Parent)
			{
				x += visual.X;
				y += visual.Y;
			}
			x = Math.Max(0, x) * density;
			y = (Math.Max(0, y) + 80) * density;

			long down = NextTouchTime();
			bool delivered = Activity.DispatchTouchEvent(global::Android.Views.MotionEvent.Obtain(down, down, global::Android.Views.MotionEventActions.Down, (float)x, (float)y, 0));
			delivered &= Activity.DispatchTouchEvent(global::Android.Views.MotionEvent.Obtain(down, down + 60, global::Android.Views.MotionEventActions.Up, (float)x, (float)y, 0));
			return delivered;
		}

		// Each command is a separate touch by a person: at least a second after the last one.
		private long NextTouchTime()
		{
			TouchClock = Math.Max(Environment.TickCount64, TouchClock + 1000);
			return TouchClock;
		}

		private string Tap(string target)
		{
			string error = null;
			Run(() =>
			{
				Line line = Find(target);
				if (line == null) { error = "nothing to tap: " + target; return; }
				if (line.Item != null && line.View is ListView list)
				{
					if (!Touch(list)) { error = "touch is blocked"; return; }
					list.SelectedItem = line.Item;
					list.NotifyRowTapped(IndexOf(list, line.Item));
					return;
				}
				if (!IsEnabled(line.View)) { error = "disabled: " + line.Text; return; }
				if (line.View is Button button)
				{
					if (!Touch(button)) { error = "touch is blocked"; return; }
					button.SendClicked();
					return;
				}
				View target2 = TapTarget(line.View);
				if (target2 == null) { error = "not tappable: " + line.Text; return; }
				if (!Touch(line.View)) { error = "touch is blocked"; return; }
				foreach (TapGestureRecognizer tap in target2.GestureRecognizers.OfType<TapGestureRecognizer>().ToList())
				{
					tap.SendTapped(target2);
				}
			});
			return error;
		}

		private static int IndexOf(ListView list, object item)
		{
			int index = 0;
			foreach (object each in list.ItemsSource)
			{
				if (Equals(each, item)) return index;
				index++;
			}
			return -1;
		}

		private string Type(string target, string text)
		{
			string error = null;
			Run(() =>
			{
				Line line = Find(target);
				if (line == null || !(line.View is InputView)) { error = "no entry or editor: " + target; return; }
				if (!IsEnabled(line.View)) { error = "disabled: " + line.Text; return; }
				if (!Touch(line.View)) { error = "touch is blocked"; return; }
				if (line.View is Entry entry)
				{
					entry.Text = text;
					entry.SendCompleted();
				}
				else if (line.View is Editor editor)
				{
					editor.Text = text;
					editor.SendCompleted();
				}
			});
			return error;
		}

		private string Pick(string target, string index)
		{
			string error = null;
			Run(() =>
			{
				Line line = Find(target);
				if (line == null || !(line.View is Picker picker)) { error = "no picker: " + target; return; }
				int choice;
				if (!int.TryParse(index, out choice) || choice < 0 || choice >= picker.Items.Count) { error = "no such item: " + index; return; }
				if (!IsEnabled(picker)) { error = "disabled: " + line.Text; return; }
				if (!Touch(picker)) { error = "touch is blocked"; return; }
				picker.SelectedIndex = choice;
			});
			return error;
		}

		// A fling across the screen, as the finger would make it, through the activity's touch path.
		private string Swipe(string direction)
		{
			if (direction != "left" && direction != "right") return "swipe wants left or right";
			string error = null;
			Run(() =>
			{
				var metrics = new global::Android.Util.DisplayMetrics();
				float from = metrics.WidthPixels * (direction == "left" ? 0.8f : 0.2f);
				float to = metrics.WidthPixels * (direction == "left" ? 0.2f : 0.8f);
				float y = metrics.HeightPixels / 2f;
				long down = NextTouchTime();
				bool delivered = Activity.DispatchTouchEvent(global::Android.Views.MotionEvent.Obtain(down, down, global::Android.Views.MotionEventActions.Down, from, y, 0));
				for (int step = 1; step <= 4; step++)
				{
					delivered &= Activity.DispatchTouchEvent(global::Android.Views.MotionEvent.Obtain(down, down + step * 25, global::Android.Views.MotionEventActions.Move, from + (to - from) * step / 5, y, 0));
				}
				delivered &= Activity.DispatchTouchEvent(global::Android.Views.MotionEvent.Obtain(down, down + 125, global::Android.Views.MotionEventActions.Up, to, y, 0));
				if (!delivered) error = "touch is blocked";
			});
			return error;
		}

		// ----- Screen -----

		public string Screen()
		{
			StringBuilder text = new StringBuilder();
			bool done = false;
			ManualResetEventSlim ready = new ManualResetEventSlim();
			MainThread.Post(() =>
			{
				try { Render(text); }
				catch (Exception e) { text.Append("(screen unreadable: " + e.Message + ")\n"); }
				done = true;
				ready.Set();
			});
			if (!ready.Wait(TimeSpan.FromSeconds(10)) || !done) return "(the app is not responding)\n";
			return text.ToString();
		}

		private void Render(StringBuilder text)
		{
			Lines.Clear();
			Page page = Platform?.CurrentPage;
			if (_Ended) text.Append("(the app has ended)\n");
			if (page == null)
			{
				text.Append("(no page)\n");
				return;
			}
			text.Append("== " + (page.Title ?? "") + " ==\n");
			if (page is ContentPage content && content.IsVisible && content.Content != null) Walk(content.Content);
			for (int i = 0; i < Lines.Count; i++)
			{
				text.Append((i + 1).ToString().PadLeft(3) + " " + Lines[i].Text + "\n");
			}
			foreach (OpenDialog dialog in Platform.OpenDialogs)
			{
				if (dialog.Items != null)
				{
					text.Append("! Picker: " + (dialog.Title ?? "") + "  [" + string.Join("] [", dialog.Buttons) + "]\n");
					for (int i = 0; i < dialog.Items.Count; i++) text.Append("    " + i + " " + OneLine(dialog.Items[i]) + "\n");
					continue;
				}
				text.Append("! Alert: " + (string.IsNullOrEmpty(dialog.Title) ? "" : dialog.Title + ": ") + (dialog.Message ?? "").Replace("\r", "").Replace("\n", " ") + "  [" + string.Join("] [", dialog.Buttons) + "]\n");
			}
			foreach (string toast in Platform.TakeToasts())
			{
				text.Append("~ Toast: " + (toast ?? "").Replace("\r", "").Replace("\n", " ") + "\n");
			}
		}

		private void Add(View view, string text, object item = null)
		{
			string state = IsEnabled(view) ? "" : " (disabled)";
			Lines.Add(new Line { View = view, Text = text + state, Item = item });
		}

		private static string OneLine(string text)
		{
			return (text ?? "").Replace("\r", "").Replace("\n", " / ");
		}

		private void Walk(Element element)
		{
			if (element is VisualElement visual && !visual.IsVisible) return;

			switch (element)
			{
				case FennoVan.CheckBox check:
					string checkText = OneLine(check.CheckTitle.Text) + (string.IsNullOrEmpty(check.CheckText.Text) ? "" : " - " + OneLine(check.CheckText.Text));
					Add(check, "CheckBox: [" + (check.IsChecked ? "x" : " ") + "] " + checkText);
					return;
				case Label label:
					string labelText = label.Text ?? (label.FormattedText != null ? label.FormattedText.ToString() : "");
					if (labelText != "") Add(label, "Label: " + OneLine(labelText));
					return;
				case Button button:
					string buttonText = !string.IsNullOrEmpty(button.Text) ? button.Text : button.ImageSource is FileImageSource file ? "[" + file.File + "]" : "";
					Add(button, "Button: " + OneLine(buttonText));
					return;
				case Entry entry:
					Add(entry, "Entry: " + (entry.IsPassword ? new string('*', (entry.Text ?? "").Length) : entry.Text ?? "") + (string.IsNullOrEmpty(entry.Placeholder) ? "" : " (" + entry.Placeholder + ")"));
					return;
				case Editor editor:
					Add(editor, "Editor: " + OneLine(editor.Text));
					return;
				case Picker picker:
					Add(picker, "Picker: " + (picker.SelectedItem?.ToString() ?? "") + (string.IsNullOrEmpty(picker.Title) ? "" : " (" + picker.Title + ")"));
					return;
				case Switch toggle:
					Add(toggle, "Switch: " + (toggle.IsToggled ? "on" : "off"));
					return;
				case Xamarin.Forms.CheckBox box:
					Add(box, "CheckBox: [" + (box.IsChecked ? "x" : " ") + "]");
					return;
				case WebView web:
					string html = (web.Source as HtmlWebViewSource)?.Html ?? (web.Source as UrlWebViewSource)?.Url ?? "";
					string plain = System.Text.RegularExpressions.Regex.Replace(html, "<[^>]*>", " ");
					plain = System.Text.RegularExpressions.Regex.Replace(plain, @"\s+", " ").Trim();
					Add(web, "WebView: " + (plain.Length > 70 ? plain.Substring(0, 70) + "..." : plain));
					return;
				case ListView list:
					if (list.ItemsSource != null)
					{
						foreach (object item in list.ItemsSource) Add(list, "Item: " + OneLine(item?.ToString()), item);
					}
					return;
			}

			foreach (Element child in ((IElementController)element).LogicalChildren.ToList())
			{
				Walk(child);
			}
		}
	}
}
