/*
 * Turns touch flings into swipe directions and navigation. While enabled, GestureListener passes
 * touches to a GestureDetector. It sorts each fling into left, right, up or down using distance
 * and speed limits scaled to the screen. It then hands the direction to the OnGestureListener
 * given to SetListener, which navigates forward on left and goes back on right.
 */
using System;
using Android.Util;
using Android.Views;

namespace FennoVan
{
	public class Gestures : GesturesBase
	{
	}

	public class OnGestureListener
	{
		public GesturesBase.SwipesLeft SwipeLeft;

		public void OnSwipe(int Direction)
		{
			switch (Direction)
			{
				case GestureListener.Swipe_Left:

					// A left swipe navigates to the target held in SwipeLeft.
					App.Navigate(SwipeLeft);

					break;
				case GestureListener.Swipe_Right:

					// A right swipe pops the navigation stack on every page except Home.
					if (AppBase.CurrentPage.GetType() != typeof(Home))
					{
						//Go back
						AppBase.CurrentPage.Navigation.PopAsync();
					}

					break;
			}
		}

		public void OnDoubleTap()
		{
		}
	}

	public class GestureListener : GestureDetector.SimpleOnGestureListener
	{
		public const int Swipe_Up = 1;
		public const int Swipe_Down = 2;
		public const int Swipe_Left = 3;
		public const int Swipe_Right = 4;
		public const int Swipe_None = -1;
		
		private bool Enabled;
		
		/// <summary>
		/// Limits are taken from ScreenSize when the listener is created. A horizontal swipe must
		/// cover more than a fifth of the width; for example, 1080 pixels gives 216.
		/// </summary>
		int Swipe_Min_DistanceX = (int) (AppBase.ScreenSize.WidthPixels / 5.0d);
		int Swipe_Max_DistanceX = (int) (AppBase.ScreenSize.WidthPixels);
		/// <summary>
		/// GestureDetector reports speeds in pixels per second, so 10 accepts almost any movement.
		/// </summary>
		int Swipe_Min_VelocityX = 10;

		int Swipe_Min_DistanceY = (int) (AppBase.ScreenSize.HeightPixels / 5.0d);
    	int Swipe_Max_DistanceY = (int) (AppBase.ScreenSize.HeightPixels);
    	int Swipe_Min_VelocityY = 10;
		
    	private bool IsSwipeVertical = true;
    	

		private Android.App.Activity Context;
		private GestureDetector Detector;
		private OnGestureListener Listener;


		public GestureListener()
		{       
			Context = DalleLor.DeviceHelper.Activity;

			Detector = new GestureDetector(Context, this);
		}

		public void SetListener(OnGestureListener onGestureListener)
		{
                Listener = onGestureListener;
        }

        public virtual bool IsEnabled
        {
        	get { return Enabled; }
        	set { Enabled = value; }
        }

        public virtual void OnTouchEvent(Android.Views.MotionEvent TouchEvent)
        {
			// Touches are dropped while disabled; Enabled starts false, so IsEnabled must be set
			// before any swipe works.
			if (Enabled)
			{
				Detector.OnTouchEvent(TouchEvent);
			}
        }

        public override bool OnFling(Android.Views.MotionEvent e1, Android.Views.MotionEvent e2, float VelocityX, float VelocityY)
        {
            base.OnFling(e1, e2, VelocityX, VelocityY);

            if (Listener == null) return false;

			int EventY0 = (int) e1.GetY();
			int EventY1 = (int) e2.GetY();
            

			//Check if Swipe is within range
			float DistanceX = Math.Abs(e1.GetX() - e2.GetX());
			float DistanceY = Math.Abs(EventY0 - EventY1);
			
			//Ignore if swipes are outside valid ranges
			if (DistanceX > Swipe_Max_DistanceX || DistanceY > Swipe_Max_DistanceY)
			{
				// A move longer than the whole screen on either axis is ignored.
				return false;
			}
	
			//Check velocities
			VelocityX = Math.Abs(VelocityX);
			VelocityY = Math.Abs(VelocityY);
			
			// Horizontal is tested first, so a diagonal fling that passes both tests counts as
			// left or right. For example, moving 300 across and 500 down on a 1080x1920 screen,
			// with minimums of 216 and 384, gives a horizontal swipe.
			if (IsSwipeHorizontal && VelocityX > Swipe_Min_VelocityX  && DistanceX > Swipe_Min_DistanceX)
			{
				if (e1.GetX() > e2.GetX())
				{
				    //From Right To Left
					Listener.OnSwipe(Swipe_Left);
				} 
				else
				{
				    //From Left To Rights
					Listener.OnSwipe(Swipe_Right);
				}
			    
			    return true;
			}
		
			//Vertical Swipe	
			if (IsSwipeVertical && VelocityY > Swipe_Min_VelocityY && DistanceY > Swipe_Min_DistanceY)
			{
				if (e1.GetY() > e2.GetY())
				{
				    //From Bottom To Top
				    Listener.OnSwipe(Swipe_Up);
				} 
				else
				{
				    //From Top To Bottom
				    Listener.OnSwipe(Swipe_Down);
				}
			    
			    return true;
			}

			return false;
		}
		
		public override bool OnSingleTapUp(Android.Views.MotionEvent TapEvent)
		{
		    
		    return base.OnSingleTapUp(TapEvent);
		}

		public override bool OnDoubleTap(Android.Views.MotionEvent TapEvent)
		{
		    base.OnSingleTapUp(TapEvent);
		    
		    // Reports the double tap to the listener and marks the event as handled.
		    Listener.OnDoubleTap();
		    
		    return true;
		}
		
		public override bool OnDoubleTapEvent(Android.Views.MotionEvent TapEvent)
		{
		    return base.OnSingleTapUp(TapEvent);
		}
		
		public override bool OnSingleTapConfirmed(Android.Views.MotionEvent TapEvent)
		{
		    return base.OnSingleTapUp(TapEvent);
		}

		public virtual bool SwipeVertical
		{
			set
			{
				IsSwipeVertical = value;
			}
		}

		/// <summary>
		/// When both axis flags are cleared, no fling is reported.
		/// </summary>
		private bool IsSwipeHorizontal = true;

		public virtual bool SwipeHorizontal
		{
			set
			{
				IsSwipeHorizontal = value;
			}
		}
	}
}
