// Stands in for Android.Views (MotionEvent, GestureDetector and its listener, View, Window: its
// brightness, full screen and size) and Android.Views.InputMethods (the soft keyboard): Mono.Android
// is not available off the phone. The launcher turns its swipe command into touch events;
// GestureDetector works out taps, double taps and flings from them as Android's detector does.
using System;

namespace Android.OS
{
	public partial interface IBinder
	{
	}
}

namespace Android.Views
{
	public enum MotionEventActions
	{
		Down = 0,
		Up = 1,
		Move = 2,
		Cancel = 3
	}

	public partial class MotionEvent : Java.Lang.Object
	{
		private float X, Y;

		public MotionEventActions Action { get; private set; }

		/// <summary>Milliseconds, on the same clock as DownTime.</summary>
		public long EventTime { get; private set; }

		public long DownTime { get; private set; }

		public float GetX() { return X; }

		public float GetY() { return Y; }

		public static MotionEvent Obtain(long downTime, long eventTime, MotionEventActions action, float x, float y, int metaState)
		{
			return new MotionEvent { DownTime = downTime, EventTime = eventTime, Action = action, X = x, Y = y };
		}
	}

	public partial class GestureDetector : Java.Lang.Object
	{
		public partial interface IOnGestureListener
		{
			bool OnDown(MotionEvent e);
			bool OnFling(MotionEvent e1, MotionEvent e2, float velocityX, float velocityY);
			void OnLongPress(MotionEvent e);
			bool OnScroll(MotionEvent e1, MotionEvent e2, float distanceX, float distanceY);
			void OnShowPress(MotionEvent e);
			bool OnSingleTapUp(MotionEvent e);
		}

		public partial interface IOnDoubleTapListener
		{
			bool OnDoubleTap(MotionEvent e);
			bool OnDoubleTapEvent(MotionEvent e);
			bool OnSingleTapConfirmed(MotionEvent e);
		}

		public partial class SimpleOnGestureListener : Java.Lang.Object, IOnGestureListener, IOnDoubleTapListener
		{
			public virtual bool OnDown(MotionEvent e) { return false; }
			public virtual bool OnFling(MotionEvent e1, MotionEvent e2, float velocityX, float velocityY) { return false; }
			public virtual void OnLongPress(MotionEvent e) { }
			public virtual bool OnScroll(MotionEvent e1, MotionEvent e2, float distanceX, float distanceY) { return false; }
			public virtual void OnShowPress(MotionEvent e) { }
			public virtual bool OnSingleTapUp(MotionEvent e) { return false; }
			public virtual bool OnDoubleTap(MotionEvent e) { return false; }
			public virtual bool OnDoubleTapEvent(MotionEvent e) { return false; }
			public virtual bool OnSingleTapConfirmed(MotionEvent e) { return false; }
		}

		// Android's defaults at density 3: 8 dp touch slop, 50 dp/s minimum fling, 300 ms double tap.
		private const float TouchSlop = 24;
		private const float MinimumFlingVelocity = 150;
		private const long DoubleTapTimeout = 300;

		private readonly IOnGestureListener Listener;
		private readonly IOnDoubleTapListener DoubleTapListener;
		private MotionEvent CurrentDown, PreviousUp, LastMove;
		private bool IsMoving, IsDoubleTapping;

		public GestureDetector(Android.Content.Context context, IOnGestureListener listener)
		{
			Listener = listener;
			DoubleTapListener = listener as IOnDoubleTapListener;
		}

		public bool OnTouchEvent(MotionEvent e)
		{
			bool handled = false;
			switch (e.Action)
			{
				case MotionEventActions.Down:
					IsDoubleTapping = DoubleTapListener != null && PreviousUp != null && !IsMoving &&
						e.EventTime - PreviousUp.EventTime <= DoubleTapTimeout &&
						Math.Abs(e.GetX() - PreviousUp.GetX()) <= TouchSlop * 4 && Math.Abs(e.GetY() - PreviousUp.GetY()) <= TouchSlop * 4;
					CurrentDown = LastMove = e;
					IsMoving = false;
					if (IsDoubleTapping)
					{
						handled |= DoubleTapListener.OnDoubleTap(CurrentDown);
						handled |= DoubleTapListener.OnDoubleTapEvent(e);
					}
					handled |= Listener.OnDown(e);
					break;
				case MotionEventActions.Move:
					if (CurrentDown == null) break;
					if (!IsMoving && (Math.Abs(e.GetX() - CurrentDown.GetX()) > TouchSlop || Math.Abs(e.GetY() - CurrentDown.GetY()) > TouchSlop))
					{
						IsMoving = true;
					}
					if (IsMoving)
					{
						handled |= Listener.OnScroll(CurrentDown, e, LastMove.GetX() - e.GetX(), LastMove.GetY() - e.GetY());
					}
					LastMove = e;
					break;
				case MotionEventActions.Up:
					if (CurrentDown == null) break;
					if (!IsMoving && (Math.Abs(e.GetX() - CurrentDown.GetX()) > TouchSlop || Math.Abs(e.GetY() - CurrentDown.GetY()) > TouchSlop))
					{
						IsMoving = true;
					}
					if (IsDoubleTapping)
					{
						handled |= DoubleTapListener.OnDoubleTapEvent(e);
					}
					else if (!IsMoving)
					{
						handled |= Listener.OnSingleTapUp(e);
					}
					else
					{
						// Velocity in pixels per second over the whole gesture.
						float seconds = Math.Max(1, e.EventTime - CurrentDown.EventTime) / 1000f;
						float velocityX = (e.GetX() - CurrentDown.GetX()) / seconds;
						float velocityY = (e.GetY() - CurrentDown.GetY()) / seconds;
						if (Math.Abs(velocityX) > MinimumFlingVelocity || Math.Abs(velocityY) > MinimumFlingVelocity)
						{
							handled |= Listener.OnFling(CurrentDown, e, velocityX, velocityY);
						}
					}
					PreviousUp = e;
					IsDoubleTapping = false;
					CurrentDown = null;
					break;
				case MotionEventActions.Cancel:
					CurrentDown = null;
					IsMoving = IsDoubleTapping = false;
					break;
			}
			return handled;
		}
	}

	public partial class View : Java.Lang.Object
	{
		private class WindowBinder : Java.Lang.Object, Android.OS.IBinder { }

		private readonly Android.OS.IBinder Token = new WindowBinder();

		public Android.OS.IBinder WindowToken
		{
			get { return Token; }
		}
	}

	public partial class WindowManagerLayoutParams : Java.Lang.Object
	{
		/// <summary>-1 lets the system setting decide; 0 to 1 overrides it for this window.</summary>
		public float ScreenBrightness { get; set; } = -1f;

		/// <summary>The window's size in pixels; -1 (match parent) fills the screen.</summary>
		public int Width { get; set; } = -1;
		public int Height { get; set; } = -1;
	}

	[System.Flags]
	public enum WindowManagerFlags
	{
		Fullscreen = 0x400
	}

	public partial class Window : Java.Lang.Object
	{
		private WindowManagerLayoutParams Params = new WindowManagerLayoutParams();

		/// <summary>The window's flags (full screen: drawn over where the status bar was).</summary>
		public WindowManagerFlags Flags { get; private set; }

		public void AddFlags(WindowManagerFlags flags) { Flags |= flags; }

		public void ClearFlags(WindowManagerFlags flags) { Flags &= ~flags; }

		/// <summary>A copy of the window's attributes: assigning it back applies changes.</summary>
		public WindowManagerLayoutParams Attributes
		{
			get { return new WindowManagerLayoutParams { ScreenBrightness = Params.ScreenBrightness, Width = Params.Width, Height = Params.Height }; }
			set { Params = new WindowManagerLayoutParams { ScreenBrightness = value.ScreenBrightness, Width = value.Width, Height = value.Height }; }
		}

		public void SetLayout(int width, int height)
		{
			Params.Width = width;
			Params.Height = height;
		}
	}
}

namespace Android.Views.InputMethods
{
	public enum HideSoftInputFlags
	{
		None = 0,
		ImplicitOnly = 1,
		NotAlways = 2
	}

	public partial class InputMethodManager : Java.Lang.Object
	{
		/// <summary>Whether the soft keyboard is up (a text box that takes the focus raises it).</summary>
		public static bool IsSoftInputShown;

		public bool HideSoftInputFromWindow(Android.OS.IBinder windowToken, HideSoftInputFlags flags)
		{
			bool wasShown = IsSoftInputShown;
			IsSoftInputShown = false;
			return wasShown;
		}
	}
}
