using System;
using System.Reflection;
using System.Threading.Tasks;

/*--------------------------------------------------------------------
//
//  AppColor.DayNight.cs
//
//  -- The day and night colour names kept in App.Colors (ColorsXml).
//
*///------------------------------------------------------------------

namespace FennoVan
	{
	public partial class AppColor
		{
		/// <summary>
		/// Applies the scheme of the time of day to the colours in use and saves App.Colors. With
		/// NavigateHome the app returns to Home, whose pages are built again with them.
		/// </summary>
		public static async Task UpdateColors(bool NavigateHome)
			{
			foreach (Colors Item in Enum.GetValues(typeof(Colors)))
				{
				FieldInfo Field = typeof(AppColor).GetField(Item.ToString());
				if (Field != null && GetColorField(Item, true) != null)
					Field.SetValue(null, GetColorEx(GetColorName(Item, App.IsDashDayTime)));
				}

			await App.Colors.Save();

			if (NavigateHome)
				await App.NavigateHome();
			}

		/// <summary>
		/// Gives every colour not set yet its default, then applies the colours.
		/// </summary>
		public static async Task SetDayNightColors()
			{
			SetColorNames(false);
			await UpdateColors(false);
			}

		/// <summary>
		/// Both schemes go back to their defaults.
		/// </summary>
		public static async Task ResetDayNightColors(bool NavigateHome)
			{
			SetColorNames(true);
			await UpdateColors(NavigateHome);
			}

		private static void SetColorNames(bool IsReset)
			{
			foreach (Colors Item in Enum.GetValues(typeof(Colors)))
				{
				if (GetColorField(Item, true) == null)
					continue;

				if (IsReset || GetColorName(Item, true) == "")
					SetColorName(Item, true, GetColorName(GetDefaultColor(Item, true)));
				if (IsReset || GetColorName(Item, false) == "")
					SetColorName(Item, false, GetColorName(GetDefaultColor(Item, false)));
				}
			}

		/// <summary>
		/// The Day_ or Night_ field of App.Colors named after the item; null for an item it does
		/// not keep (the gauge parts).
		/// </summary>
		private static FieldInfo GetColorField(Colors Item, bool IsDayColor)
			{
			return typeof(ColorsXml.cm).GetField((IsDayColor ? "Day_" : "Night_") + Item);
			}

		private static string GetColorName(Colors Item, bool IsDayColor)
			{
			return (string)GetColorField(Item, IsDayColor).GetValue(App.Colors.Data);
			}

		internal static void SetColorName(Colors Item, bool IsDayColor, string ColorName)
			{
			GetColorField(Item, IsDayColor).SetValue(App.Colors.Data, ColorName);
			}
		}
	}
