/*
 * Builds and maintains the scale, range and alert settings of the dashboard's gauges and text
 * items. LoadDefaultGaugeParameter creates a GaugeParameter with per-type defaults and then passes
 * it through UpdateMetricRanges, UpdateColors and UpdateGaugeRanges, so a new gauge picks up the
 * dashboard-wide Data.RangeAlert settings. UpdateTextRanges and UpdateGaugeRanges write the Show
 * flag and the alert fields from one source Range onto the four warning and danger ranges. They
 * write every field for a new item, and only the fields whose AudioAlert Update flag is set for an
 * edit. A text item linked to a graphic gauge, or a gauge that finds a matching text item, instead
 * copies the other's scale and ranges as a whole. UpdateFuelVolumes rescales fuel and DEF items
 * between percent and volume, and UpdateMetric pushes the metric setting onto every item; a range
 * Value of -999 is skipped when rescaling and keeps a gauge range hidden.
 */
using System;
using System.IO;
using System.Xml.Serialization;

using Syncfusion.SfGauge.XForms;

using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using static FennoVan.DashXml;
using static FennoVan.App;

namespace FennoVan {
    public partial class BfVehicleDash {
        /// <summary>
        /// Update a TextParameter Ranges and Alerts
        /// </summary>
        /// <param name="Range">Source Range</param>
        /// <param name="AudioAlert">Source AudioAlert</param>
        /// <param name="TextParameter">Target TextParameter</param>
        /// <param name="IsNewGauge">Should always Update</param>
        public void UpdateTextRanges(TextParameter TextParameter, Range Range, AudioAlert AudioAlert, bool IsNewGauge = false) {
            // A text item linked to a graphic gauge takes its scale and all four warning and
            // danger ranges from that gauge, and the early return means Range and AudioAlert are
            // ignored. The result of GetGaugeParameter is used without a null check, so the code
            // expects a gauge with this type and id to exist. Copy is called on the text item's
            // existing Range objects rather than replacing them with the gauge's objects.
            if (TextParameter.GraphicGaugeType != GaugeTypes.None) {
                GaugeParameter GaugeParameter = GetGaugeParameter(TextParameter.GraphicGaugeType, TextParameter.GraphicGaugeId);
                TextParameter.StartRange = GaugeParameter.StartRange;
                TextParameter.EndRange = GaugeParameter.EndRange;
                TextParameter.GoodRange = GaugeParameter.GoodRange;
                TextParameter.WarningLowRange.Copy(GaugeParameter.WarningLowRange);
                TextParameter.WarningHighRange.Copy(GaugeParameter.WarningHighRange);
                TextParameter.DangerLowRange.Copy(GaugeParameter.DangerLowRange);
                TextParameter.DangerHighRange.Copy(GaugeParameter.DangerHighRange);
                return;
            }
            // For an edit, the Range argument is overwritten with AudioAlert.Range, so the passed
            // Range is only read when IsNewGauge is true. For a new item, the four ranges are
            // replaced with fresh Range objects before any alert field is written, which discards
            // whatever they held.
            if (!IsNewGauge) { Range = AudioAlert.Range; }
            else {
                TextParameter.WarningLowRange = new Range();
                TextParameter.WarningHighRange = new Range();
                TextParameter.DangerLowRange = new Range();
                TextParameter.DangerHighRange = new Range();
            }
            // Only alert-icon text items receive Show and alert settings. Any other text item ends
            // here, with its ranges either unchanged (edit) or freshly reset (new item).
            if (TextParameter.IsAlertIcon) {
                // Each block below writes one field to all four ranges when its AudioAlert Update
                // flag is set or the item is new. For example, an edit with only UpdateAlertCount
                // set changes AlertCount and leaves every other field as it was. Unlike the gauge
                // version, Show is copied as is, with no check against a -999 Value.
                if (AudioAlert.UpdateAlertShow | IsNewGauge) {
                    TextParameter.WarningLowRange.Show = Range.Show;
                    TextParameter.WarningHighRange.Show = Range.Show;
                    TextParameter.DangerLowRange.Show = Range.Show;
                    TextParameter.DangerHighRange.Show = Range.Show;
                }
                // AlertCount is written identically to the warning and danger ranges, so all four
                // ranges of a text item share one count.
                if (AudioAlert.UpdateAlertCount | IsNewGauge) {
                    TextParameter.WarningLowRange.Alert.AlertCount = Range.Alert.AlertCount;
                    TextParameter.WarningHighRange.Alert.AlertCount = Range.Alert.AlertCount;
                    TextParameter.DangerLowRange.Alert.AlertCount = Range.Alert.AlertCount;
                    TextParameter.DangerHighRange.Alert.AlertCount = Range.Alert.AlertCount;
                }
                // Same pattern for AlertTimeout, gated by its own UpdateAlertTimeout flag.
                if (AudioAlert.UpdateAlertTimeout | IsNewGauge) {
                    TextParameter.WarningLowRange.Alert.AlertTimeout = Range.Alert.AlertTimeout;
                    TextParameter.WarningHighRange.Alert.AlertTimeout = Range.Alert.AlertTimeout;
                    TextParameter.DangerLowRange.Alert.AlertTimeout = Range.Alert.AlertTimeout;
                    TextParameter.DangerHighRange.Alert.AlertTimeout = Range.Alert.AlertTimeout;
                }
                // The alert File is shared by all four ranges; the low and high sides and the
                // warning and danger levels cannot differ after this step.
                if (AudioAlert.UpdateAlertFile | IsNewGauge) {
                    TextParameter.WarningLowRange.Alert.File = Range.Alert.File;
                    TextParameter.WarningHighRange.Alert.File = Range.Alert.File;
                    TextParameter.DangerLowRange.Alert.File = Range.Alert.File;
                    TextParameter.DangerHighRange.Alert.File = Range.Alert.File;
                }
                // AudioVolume and TTSVolume (below) are separate fields, each with its own Update
                // flag.
                if (AudioAlert.UpdateAudioVolume | IsNewGauge) {
                    TextParameter.WarningLowRange.Alert.AudioVolume = Range.Alert.AudioVolume;
                    TextParameter.WarningHighRange.Alert.AudioVolume = Range.Alert.AudioVolume;
                    TextParameter.DangerLowRange.Alert.AudioVolume = Range.Alert.AudioVolume;
                    TextParameter.DangerHighRange.Alert.AudioVolume = Range.Alert.AudioVolume;
                }
                // TTSText is copied only when UpdateAlertTTS is set or the item is new.
                if (AudioAlert.UpdateAlertTTS | IsNewGauge) {
                    TextParameter.WarningLowRange.Alert.TTSText = Range.Alert.TTSText;
                    TextParameter.WarningHighRange.Alert.TTSText = Range.Alert.TTSText;
                    TextParameter.DangerLowRange.Alert.TTSText = Range.Alert.TTSText;
                    TextParameter.DangerHighRange.Alert.TTSText = Range.Alert.TTSText;
                }
                // Pitch follows the same all-four-ranges rule.
                if (AudioAlert.UpdateAlertPitch | IsNewGauge) {
                    TextParameter.WarningLowRange.Alert.Pitch = Range.Alert.Pitch;
                    TextParameter.WarningHighRange.Alert.Pitch = Range.Alert.Pitch;
                    TextParameter.DangerLowRange.Alert.Pitch = Range.Alert.Pitch;
                    TextParameter.DangerHighRange.Alert.Pitch = Range.Alert.Pitch;
                }
                // Last alert field; nothing after this block, so the method ends with no return
                // value for either path.
                if (AudioAlert.UpdateTTSVolume | IsNewGauge) {
                    TextParameter.WarningLowRange.Alert.TTSVolume = Range.Alert.TTSVolume;
                    TextParameter.WarningHighRange.Alert.TTSVolume = Range.Alert.TTSVolume;
                    TextParameter.DangerLowRange.Alert.TTSVolume = Range.Alert.TTSVolume;
                    TextParameter.DangerHighRange.Alert.TTSVolume = Range.Alert.TTSVolume;
                }
            }
        }

        /// <summary>
        /// Update a GaugeParameter Ranges and Alerts
        /// </summary>
        /// <param name="Range">Source Range</param>
        /// <param name="AudioAlert">Source AudioAlert</param>
        /// <param name="GaugeParameter">Target GaugeParameter</param>
        /// <param name="IsNewGauge">Should always Update</param>
        public void UpdateGaugeRanges(GaugeParameter GaugeParameter, Range Range, AudioAlert AudioAlert, bool IsNewGauge = false, bool CheckTextGauge = false) {
            // With CheckTextGauge set, a text item found by gauge type alone becomes the source:
            // the gauge mirrors its scale and ranges and returns. If none is found, the code falls
            // through to the normal alert update. GetTextParameter may return null here, and that
            // is handled.
            if (CheckTextGauge) {
                TextParameter TextParameter = GetTextParameter(GaugeParameter.GaugeType);
                if (TextParameter != null) {
                    GaugeParameter.StartRange = TextParameter.StartRange;
                    GaugeParameter.EndRange = TextParameter.EndRange;
                    GaugeParameter.GoodRange = TextParameter.GoodRange;
                    GaugeParameter.WarningLowRange.Copy(TextParameter.WarningLowRange);
                    GaugeParameter.WarningHighRange.Copy(TextParameter.WarningHighRange);
                    GaugeParameter.DangerLowRange.Copy(TextParameter.DangerLowRange);
                    GaugeParameter.DangerHighRange.Copy(TextParameter.DangerHighRange);
                    return;
                }
            }
            // For an edit the source becomes AudioAlert.Range. Unlike UpdateTextRanges, a new
            // gauge's ranges are not reset, so the Values set by LoadDefaultGaugeParameter survive
            // and only Show and the alert fields are written.
            if (!IsNewGauge) { Range = AudioAlert.Range; }
            if (AudioAlert.UpdateAlertShow | IsNewGauge) {
                // A range is shown only when the source Show is true and its own Value is not
                // -999. For example, a range left at -999 stays hidden even if Range.Show is true,
                // while Battery's four set values (10, 11, 15, 16) are all shown when Show is
                // true.
                GaugeParameter.WarningLowRange.Show = Range.Show && GaugeParameter.WarningLowRange.Value != -999;
                GaugeParameter.WarningHighRange.Show = Range.Show && GaugeParameter.WarningHighRange.Value != -999;
                GaugeParameter.DangerLowRange.Show = Range.Show && GaugeParameter.DangerLowRange.Value != -999;
                GaugeParameter.DangerHighRange.Show = Range.Show && GaugeParameter.DangerHighRange.Value != -999;
            }
            // From here on, the blocks mirror UpdateTextRanges: one field per block, written to
            // all four ranges when its Update flag is set or the gauge is new.
            if (AudioAlert.UpdateAlertCount | IsNewGauge) {
                GaugeParameter.WarningLowRange.Alert.AlertCount = Range.Alert.AlertCount;
                GaugeParameter.WarningHighRange.Alert.AlertCount = Range.Alert.AlertCount;
                GaugeParameter.DangerLowRange.Alert.AlertCount = Range.Alert.AlertCount;
                GaugeParameter.DangerHighRange.Alert.AlertCount = Range.Alert.AlertCount;
            }
            // AlertTimeout is gated by UpdateAlertTimeout.
            if (AudioAlert.UpdateAlertTimeout | IsNewGauge) {
                GaugeParameter.WarningLowRange.Alert.AlertTimeout = Range.Alert.AlertTimeout;
                GaugeParameter.WarningHighRange.Alert.AlertTimeout = Range.Alert.AlertTimeout;
                GaugeParameter.DangerLowRange.Alert.AlertTimeout = Range.Alert.AlertTimeout;
                GaugeParameter.DangerHighRange.Alert.AlertTimeout = Range.Alert.AlertTimeout;
            }
            // File is gated by UpdateAlertFile.
            if (AudioAlert.UpdateAlertFile | IsNewGauge) {
                GaugeParameter.WarningLowRange.Alert.File = Range.Alert.File;
                GaugeParameter.WarningHighRange.Alert.File = Range.Alert.File;
                GaugeParameter.DangerLowRange.Alert.File = Range.Alert.File;
                GaugeParameter.DangerHighRange.Alert.File = Range.Alert.File;
            }
            // AudioVolume is gated by UpdateAudioVolume.
            if (AudioAlert.UpdateAudioVolume | IsNewGauge) {
                GaugeParameter.WarningLowRange.Alert.AudioVolume = Range.Alert.AudioVolume;
                GaugeParameter.WarningHighRange.Alert.AudioVolume = Range.Alert.AudioVolume;
                GaugeParameter.DangerLowRange.Alert.AudioVolume = Range.Alert.AudioVolume;
                GaugeParameter.DangerHighRange.Alert.AudioVolume = Range.Alert.AudioVolume;
            }
            // TTSText is gated by UpdateAlertTTS.
            if (AudioAlert.UpdateAlertTTS | IsNewGauge) {
                GaugeParameter.WarningLowRange.Alert.TTSText = Range.Alert.TTSText;
                GaugeParameter.WarningHighRange.Alert.TTSText = Range.Alert.TTSText;
                GaugeParameter.DangerLowRange.Alert.TTSText = Range.Alert.TTSText;
                GaugeParameter.DangerHighRange.Alert.TTSText = Range.Alert.TTSText;
            }
            // Pitch is gated by UpdateAlertPitch.
            if (AudioAlert.UpdateAlertPitch | IsNewGauge) {
                GaugeParameter.WarningLowRange.Alert.Pitch = Range.Alert.Pitch;
                GaugeParameter.WarningHighRange.Alert.Pitch = Range.Alert.Pitch;
                GaugeParameter.DangerLowRange.Alert.Pitch = Range.Alert.Pitch;
                GaugeParameter.DangerHighRange.Alert.Pitch = Range.Alert.Pitch;
            }
            // TTSVolume is gated by UpdateTTSVolume; it is the last field written.
            if (AudioAlert.UpdateTTSVolume | IsNewGauge) {
                GaugeParameter.WarningLowRange.Alert.TTSVolume = Range.Alert.TTSVolume;
                GaugeParameter.WarningHighRange.Alert.TTSVolume = Range.Alert.TTSVolume;
                GaugeParameter.DangerLowRange.Alert.TTSVolume = Range.Alert.TTSVolume;
                GaugeParameter.DangerHighRange.Alert.TTSVolume = Range.Alert.TTSVolume;
            }
        }

        /// <summary>
        /// Update Alerts and Ranges using Current FuelCapacity / DefCapacity
        /// </summary>
        /// <returns>Updated Flag</returns>
        public bool UpdateFuelVolumes() {
            // Both lists are walked in full, with no early exit on the first change, so every fuel
            // and DEF item is rescaled. The result is true if any single item changed, so the
            // caller can tell whether anything was updated.
            bool Updated = false;
            foreach (TextParameter TextParameter in TextParameters) {
                if (UpdateFuelVolume(TextParameter)) { Updated = true; }
            }
            foreach (GaugeParameter GaugeParameter in GaugeParameters) {
                if (UpdateFuelVolume(GaugeParameter)) { Updated = true; }
            }
            return Updated;
        }

        /// <summary>
        /// Update TextParameter Alerts and Ranges using Current FuelCapacity / DefCapacity
        /// </summary>
        /// <param name="TextParameter"></param>
        /// <returns>Updated Flag</returns>
        public bool UpdateFuelVolume(TextParameter TextParameter) {
            // Only FuelLevel, FuelLast100, FuelLast250 (fuel capacity) and DefLevel (DEF capacity)
            // are rescaled; every other text type returns false untouched.
            float Capacity, Factor;
            switch (TextParameter.TextType) {
                case TextTypes.FuelLevel:
                case TextTypes.FuelLast100:
                case TextTypes.FuelLast250:
                    Capacity = App.Vehicle.FuelCapacity; break;
                case TextTypes.DefLevel: Capacity = App.Vehicle.DefCapacity; break;
                default: return false;
            }
            // EndRange shows which mode the item is already in: if it already equals the target
            // (Capacity in volume mode, 100 in percent mode), nothing changes and false is
            // returned. For example, with FuelCapacity 80 and an item at EndRange 100, switching
            // to volume sets EndRange to 80 and Factor to 0.8, so a 5 percent warning becomes 4.
            // Switching back uses 100/80 = 1.25, and 4 returns to 5.
            if (App.Settings.Data.ShowFuelLevelVolume) {
                if (TextParameter.EndRange == Capacity) { return false; }
                TextParameter.EndRange = Capacity;
                Factor = Capacity / 100;
            } else {
                // Percent mode fixes EndRange at 100 and scales values by the inverse factor. If
                // Capacity is itself 100, both modes have EndRange 100, so the method returns
                // false in either mode.
                if (TextParameter.EndRange == 100) { return false; }
                TextParameter.EndRange = 100;
                Factor = 100 / Capacity;
            }
            // Ranges whose Value is -999 are skipped, so that value stays exactly -999 instead of
            // being scaled. GoodRange and StartRange are not scaled in the text version.
            if (TextParameter.WarningLowRange.Value != -999) { TextParameter.WarningLowRange.Value *= Factor; }
            if (TextParameter.WarningHighRange.Value != -999) { TextParameter.WarningHighRange.Value *= Factor; }
            if (TextParameter.DangerLowRange.Value != -999) { TextParameter.DangerLowRange.Value *= Factor; }
            if (TextParameter.DangerHighRange.Value != -999) { TextParameter.DangerHighRange.Value *= Factor; }
            return true;
        }

        /// <summary>
        /// Update GaugeParameter Alerts and Ranges using Current FuelCapacity / DefCapacity
        /// </summary>
        /// <param name="GaugeParameter"></param>
        /// <returns>Updated Flag</returns>
        public bool UpdateFuelVolume(GaugeParameter GaugeParameter) {
            // Gauge version: FuelLevel, FuelTank1 and FuelTank2 all use the vehicle's single
            // FuelCapacity, DefLevel uses DefCapacity, and every other gauge type returns false.
            float Capacity, Factor;
            switch (GaugeParameter.GaugeType) {
                case GaugeTypes.FuelLevel:
                case GaugeTypes.FuelTank1:
                case GaugeTypes.FuelTank2:
                    Capacity = App.Vehicle.FuelCapacity; break;
                case GaugeTypes.DefLevel: Capacity = App.Vehicle.DefCapacity; break;
                default: return false;
            }
            // Same mode test as the text version: an EndRange already equal to the target means no
            // change and a false return.
            if (App.Settings.Data.ShowFuelLevelVolume) {
                if (GaugeParameter.EndRange == Capacity) { return false; }
                GaugeParameter.EndRange = Capacity;
                Factor = Capacity / 100;
            } else {
                if (GaugeParameter.EndRange == 100) { return false; }
                GaugeParameter.EndRange = 100;
                Factor = 100 / Capacity;
            }
            // Unlike the text version, GoodRange is also scaled, with no -999 check. For example,
            // the default fuel GoodRange of 25 becomes 20 at a capacity of 80.
            GaugeParameter.GoodRange *= Factor;
            if (GaugeParameter.WarningLowRange.Value != -999) { GaugeParameter.WarningLowRange.Value *= Factor; }
            if (GaugeParameter.WarningHighRange.Value != -999) { GaugeParameter.WarningHighRange.Value *= Factor; }
            if (GaugeParameter.DangerLowRange.Value != -999) { GaugeParameter.DangerLowRange.Value *= Factor; }
            if (GaugeParameter.DangerHighRange.Value != -999) { GaugeParameter.DangerHighRange.Value *= Factor; }
            return true;
        }

        /// <summary>
        /// Update Metric using current Settings.Data.Metric
        /// </summary>
        public void UpdateMetric() {
            // Only the IsMetric flag is assigned, on every item in Data's two arrays; no range
            // Values are changed in this method.
            foreach (TextParameter TextParameter in Data.TextParametersArray) {
                TextParameter.IsMetric = App.Settings.Data.Metric;
            }
            foreach (GaugeParameter GaugeParameter in Data.GaugeParametersArray) {
                GaugeParameter.IsMetric = App.Settings.Data.Metric;
            }
        }

        /// <summary>
        /// Assigns DayImage from the class's image fields according to ButtonType. Button types
        /// without a case leave DayImage as it was, and no other image property is set here.
        /// </summary>
        public void SetButtonImage(TextParameter TextParameter) {
            switch (TextParameter.ButtonType) {
                case ButtonTypes.Dimmer: {
                        TextParameter.DayImage = DimmerImage;
                        break;
                    }
                case ButtonTypes.NightMode: {
                        TextParameter.DayImage = NightModeImage;
                        break;
                    }
                case ButtonTypes.FuelFillUp: {
                        TextParameter.DayImage = FuelImage;
                        break;
                    }
                case ButtonTypes.TripReset: {
                        TextParameter.DayImage = TripResetImage;
                        break;
                    }
                case ButtonTypes.BackPage: {
                        TextParameter.DayImage = BackImage;
                        break;
                    }
                case ButtonTypes.HomePage: {
                        TextParameter.DayImage = HomeImage;
                        break;
                    }
                case ButtonTypes.NextPage: {
                        TextParameter.DayImage = NextImage;
                        break;
                    }
                case ButtonTypes.PrevPage: {
                        TextParameter.DayImage = PrevImage;
                        break;
                    }
                case ButtonTypes.TripPage: {
                        TextParameter.DayImage = TripImage;
                        break;
                    }
                case ButtonTypes.DrivePage: {
                        TextParameter.DayImage = DriveImage;
                        break;
                    }
                case ButtonTypes.FaultsPage: {
                        TextParameter.DayImage = FaultsImage;
                        break;
                    }
                case ButtonTypes.TPMSPage: {
                        TextParameter.DayImage = TPMSImage;
                        break;
                    }
                case ButtonTypes.CloseApp: {
                        TextParameter.DayImage = CloseImage;
                        break;
                    }
            }
        }

        public void LoadDefaultGaugeParameters(int Index, bool IsLinearGauge = false) {
            // Replaces the gauge at Index with a fresh default object of the same type and id, so
            // any edits to the old object are lost. Index must be valid for GaugeParameters. If
            // the existing GaugeId is 0 or less, the new gauge gets Data.NextGaugeParameterId
            // instead.
            GaugeParameters[Index] = LoadDefaultGaugeParameter(GaugeParameters[Index].GaugeType, IsLinearGauge, GaugeParameters[Index].GaugeId);
        }

        public GaugeParameter LoadDefaultGaugeParameter(int GaugeType) {
            // The int is cast to GaugeTypes without a range check; a value with no matching case
            // falls through the switch with constructor defaults.
            return LoadDefaultGaugeParameter((GaugeTypes)GaugeType);
        }
        public GaugeParameter LoadDefaultGaugeParameter(GaugeTypes GaugeType) {
            // Round gauge with GaugeId 0, so the new gauge takes Data.NextGaugeParameterId.
            return LoadDefaultGaugeParameter(GaugeType, false, 0);
        }

        public GaugeParameter LoadDefaultGaugeParameter(GaugeTypes GaugeType, long GaugeId = 0) {
            // Round gauge; a GaugeId of 0 or less again means a new id is taken from Data.
            return LoadDefaultGaugeParameter(GaugeType, false, GaugeId);
        }
        public GaugeParameter LoadDefaultGaugeParameter(GaugeTypes GaugeType, bool IsLinearGauge = false, long GaugeId = 0, bool CheckTextGauge = false) {
            // The order matters: the object is created, grid and id are set, colors are loaded,
            // and per-type defaults are applied. Then the name and the text link are set, and
            // metric ranges, colors and alert ranges are updated, with the alert ranges last.
            bool IsRoundGauge = !IsLinearGauge;
            GaugeParameter GaugeParameter = new GaugeParameter();
            GaugeParameter.IsLinearGauge = IsLinearGauge;
            // Grid settings come from App.VehicleDash.Data when it exists; otherwise the
            // GaugeParameter keeps its own defaults. The id on the next lines comes from this
            // instance's Data instead.
            if (App.VehicleDash.Data != null) {
                GaugeParameter.SnapToGrid = App.VehicleDash.Data.SnapToGrid;
                GaugeParameter.SizeToGrid = App.VehicleDash.Data.SizeToGrid;
            }
            // A positive GaugeId is reused; 0 or a negative value takes Data.NextGaugeParameterId.
            if (GaugeId > 0) {
                GaugeParameter.GaugeId = GaugeId;
            } else {
                GaugeParameter.GaugeId = Data.NextGaugeParameterId;
            }
            // Colors are loaded before the per-type settings, and UpdateColors runs again after
            // them.
            LoadDefaultGaugeColors(GaugeParameter);
            GaugeParameter.IsMetric = App.Settings.Data.Metric;
            GaugeParameter.GaugeType = GaugeType;
            // Each case sets only the fields that differ for that gauge; anything not set, and any
            // type without a case, keeps the GaugeParameter constructor defaults. Most temperature
            // and pressure cases set only Pid and Decimals.
            switch (GaugeType) {
                // RPM scale ends at 3000, with major ticks every 500, minor ticks every 100, and
                // only a high danger range starting at 2500.
                case GaugeTypes.RPM: {
                        GaugeParameter.Pid = BFPIDs.RPM;
                        GaugeParameter.Interval = 500;
                        GaugeParameter.SubInterval = 100;
                        GaugeParameter.EndRange = 3000;
                        GaugeParameter.DangerHighRange.Value = 2500;
                        break;
                    }
                // The speedometer sets no EndRange or ranges here, only the speedometer flag and
                // tick spacing.
                case GaugeTypes.Speedometer: {
                        GaugeParameter.Pid = BFPIDs.Speed;
                        GaugeParameter.IsSpeedometerGauge = true;
                        GaugeParameter.Decimals = 0;
                        GaugeParameter.Interval = 10;
                        GaugeParameter.SubInterval = 5;
                        break;
                    }
                // Coolant level defaults: good at 90, low warning at 75 and low danger at 0, on a
                // 0 to 100 scale.
                case GaugeTypes.CoolantLevel: {
                        GaugeParameter.Pid = BFPIDs.CoolantLevel;
                        GaugeParameter.Decimals = 1;
                        GaugeParameter.Interval = 25;
                        GaugeParameter.SubInterval = 5;
                        GaugeParameter.EndRange = 100;
                        GaugeParameter.GoodRange = 90;
                        GaugeParameter.WarningLowRange.Value = 75;
                        GaugeParameter.DangerLowRange.Value = 0;
                        break;
                    }
                // Fuel and DEF levels start in percent with EndRange 100. The capacity-based
                // rescaling is done separately by UpdateFuelVolume, not here.
                case GaugeTypes.FuelLevel: {
                        GaugeParameter.Pid = BFPIDs.FuelLevel;
                        GaugeParameter.Decimals = 1;
                        GaugeParameter.Interval = 25;
                        GaugeParameter.SubInterval = 5;
                        // Passing IsRoundGauge makes the label font size depend on round versus
                        // linear layout; only the fuel and DEF cases set this field.
                        GaugeParameter.ScaleLabelFontSize =ScaleLabelFontSizeDefault( IsRoundGauge, GaugeType);
                        GaugeParameter.EndRange = 100;
                        GaugeParameter.GoodRange = 25;
                        GaugeParameter.WarningLowRange.Value = 5;
                        GaugeParameter.DangerLowRange.Value = 0;
                        break;
                    }
                case GaugeTypes.DefLevel: {
                        GaugeParameter.Pid = BFPIDs.DefLevel;
                        GaugeParameter.Decimals = 1;
                        GaugeParameter.Interval = 10;
                        GaugeParameter.SubInterval = 5;
                        GaugeParameter.ScaleLabelFontSize = ScaleLabelFontSizeDefault(IsRoundGauge, GaugeType);
                        GaugeParameter.EndRange = 100;
                        GaugeParameter.GoodRange = 25;
                        GaugeParameter.WarningLowRange.Value = 5;
                        GaugeParameter.DangerLowRange.Value = 0;
                        break;
                    }
                // FuelTank1 and FuelTank2 read the same FuelLevel PID as FuelLevel and differ from
                // it only in using a major interval of 10 instead of 25.
                case GaugeTypes.FuelTank1: {
                        GaugeParameter.Pid = BFPIDs.FuelLevel;
                        GaugeParameter.Decimals = 1;
                        GaugeParameter.Interval = 10;
                        GaugeParameter.SubInterval = 5;
                        GaugeParameter.ScaleLabelFontSize = ScaleLabelFontSizeDefault(IsRoundGauge, GaugeType);
                        GaugeParameter.EndRange = 100;
                        GaugeParameter.GoodRange = 25;
                        GaugeParameter.WarningLowRange.Value = 5;
                        GaugeParameter.DangerLowRange.Value = 0;
                        break;
                    }
                case GaugeTypes.FuelTank2: {
                        GaugeParameter.Pid = BFPIDs.FuelLevel;
                        GaugeParameter.Decimals = 1;
                        GaugeParameter.Interval = 10;
                        GaugeParameter.SubInterval = 5;
                        GaugeParameter.ScaleLabelFontSize = ScaleLabelFontSizeDefault(IsRoundGauge, GaugeType);
                        GaugeParameter.EndRange = 100;
                        GaugeParameter.GoodRange = 25;
                        GaugeParameter.WarningLowRange.Value = 5;
                        GaugeParameter.DangerLowRange.Value = 0;
                        break;
                    }
                // Battery ranges nest around the good value: danger low 10 < warning low 11 < good
                // 12.5 < warning high 15 < danger high 16, on a 10 to 18 scale. StartRange equals
                // the danger low value.
                case GaugeTypes.Battery: {
                        GaugeParameter.Pid = BFPIDs.BatteryVoltage;
                        GaugeParameter.Decimals = 1;
                        GaugeParameter.Interval = 1;
                        // A SubInterval of 0 is used here, and in the crankcase, counter and input
                        // buffer cases, for gauges with no minor step between major ticks.
                        GaugeParameter.SubInterval = 0;
                        GaugeParameter.StartRange = 10;
                        GaugeParameter.EndRange = 18;
                        GaugeParameter.GoodRange = 12.5;
                        GaugeParameter.WarningLowRange.Value = 11;
                        GaugeParameter.WarningHighRange.Value = 15;
                        GaugeParameter.DangerLowRange.Value = 10;
                        GaugeParameter.DangerHighRange.Value = 16;
                        break;
                    }
                case GaugeTypes.CoolantTemp: {
                        GaugeParameter.Pid = BFPIDs.CoolantTemp;
                        GaugeParameter.Decimals = 0;
                        break;
                    }
                case GaugeTypes.OilTemp: {
                        GaugeParameter.Pid = BFPIDs.OilTemp;
                        GaugeParameter.Decimals = 0;
                        break;
                    }
                case GaugeTypes.IntakeTemp: {
                        GaugeParameter.Pid = BFPIDs.IntakeTemp;
                        GaugeParameter.Decimals = 0;
                        break;
                    }
                case GaugeTypes.TransTemp: {
                        GaugeParameter.Pid = BFPIDs.TransTemp;
                        GaugeParameter.Decimals = 0;
                        break;
                    }
                case GaugeTypes.ExhaustTemp: {
                        GaugeParameter.Pid = BFPIDs.ExhaustTemp;
                        GaugeParameter.Decimals = 0;
                        break;
                    }
                case GaugeTypes.OutsideTemp: {
                        GaugeParameter.Pid = BFPIDs.AmbientAirTemp;
                        GaugeParameter.Decimals = 0;
                        break;
                    }
                case GaugeTypes.RetarderTemp: {
                        GaugeParameter.Pid = BFPIDs.RetarderTemp;
                        GaugeParameter.Decimals = 0;
                        break;
                    }
                // DEF temperature sets only high-side ranges: warning at 120 and danger at 140, on
                // a 0 to 160 scale with 20-degree major ticks.
                case GaugeTypes.DefTemp: {
                        GaugeParameter.Pid = BFPIDs.DefTemp;
                        GaugeParameter.Decimals = 0;
                        GaugeParameter.Interval = 20;
                        GaugeParameter.SubInterval = 10;
                        GaugeParameter.EndRange = 160;
                        GaugeParameter.WarningHighRange.Value = 120;
                        GaugeParameter.DangerHighRange.Value = 140;
                        break;
                    }
                case GaugeTypes.DPFIntakeTemp: {
                        GaugeParameter.Pid = BFPIDs.DPFIntakeTemp;
                        GaugeParameter.Decimals = 0;
                        GaugeParameter.Interval = 200;
                        GaugeParameter.SubInterval = 100;
                        break;
                    }
                case GaugeTypes.DPFExhaustTemp: {
                        GaugeParameter.Pid = BFPIDs.DPFExhaustTemp;
                        GaugeParameter.Decimals = 0;
                        GaugeParameter.Interval = 200;
                        GaugeParameter.SubInterval = 100;
                        break;
                    }
                case GaugeTypes.OilPressure: {
                        GaugeParameter.Pid = BFPIDs.OilPressure;
                        GaugeParameter.Decimals = 0;
                        break;
                    }
                case GaugeTypes.FuelPressure: {
                        GaugeParameter.Pid = BFPIDs.FuelPressure;
                        GaugeParameter.Decimals = 0;
                        break;
                    }
                case GaugeTypes.IntakePressure: {
                        GaugeParameter.Pid = BFPIDs.IntakePressure;
                        GaugeParameter.Decimals = 0;
                        break;
                    }
                // Crankcase pressure is one of the few scales starting below zero, running from -1
                // to 8 with one-unit ticks and one decimal.
                case GaugeTypes.CrankcasePressure: {
                        GaugeParameter.Pid = BFPIDs.CrankcasePressure;
                        GaugeParameter.Decimals = 1;
                        GaugeParameter.StartRange = -1;
                        GaugeParameter.EndRange = 8;
                        GaugeParameter.Interval = 1;
                        GaugeParameter.SubInterval = 0;
                        break;
                    }
                case GaugeTypes.CoolantPressure: {
                        GaugeParameter.Pid = BFPIDs.CoolantPressure;
                        GaugeParameter.Decimals = 0;
                        break;
                    }
                // BrakeAppPressure, AirPressure1 and AirPressure2 all read the same
                // BrakeAirPressure PID.
                case GaugeTypes.BrakeAppPressure: {
                        GaugeParameter.Pid = BFPIDs.BrakeAirPressure;
                        GaugeParameter.Decimals = 0;
                        break;
                    }
                case GaugeTypes.AirPressure1: {
                        GaugeParameter.Pid = BFPIDs.BrakeAirPressure;
                        GaugeParameter.Decimals = 0;
                        break;
                    }
                case GaugeTypes.AirPressure2: {
                        GaugeParameter.Pid = BFPIDs.BrakeAirPressure;
                        GaugeParameter.Decimals = 0;
                        break;
                    }
                // DPF intake pressure reads the low-resolution DPF PID and shows two decimals,
                // with minor ticks every 0.1 on a 0 to 10 scale.
                case GaugeTypes.DPFIntakePressure: {
                        GaugeParameter.Pid = BFPIDs.DPFPressureLoRes;
                        GaugeParameter.Decimals = 2;
                        GaugeParameter.Interval = 1;
                        GaugeParameter.SubInterval = 0.1f;
                        GaugeParameter.EndRange = 10;
                        break;
                    }
                // BarPressure sets only its Pid and leaves Decimals and the scale at their
                // defaults.
                case GaugeTypes.BarPressure: {
                        GaugeParameter.Pid = BFPIDs.BarPressure;
                        break;
                    }
                case GaugeTypes.RetarderPercent: {
                        GaugeParameter.Pid = BFPIDs.RetarderPercent;
                        GaugeParameter.Decimals = 1;
                        GaugeParameter.Interval = 10;
                        GaugeParameter.SubInterval = 5;
                        GaugeParameter.EndRange = 100;
                        break;
                    }
                case GaugeTypes.FanSpeed: {
                        GaugeParameter.Pid = BFPIDs.FanSpeed;
                        GaugeParameter.Decimals = 0;
                        GaugeParameter.Interval = 10;
                        GaugeParameter.SubInterval = 5;
                        GaugeParameter.EndRange = 100;
                        break;
                    }
                case GaugeTypes.EngineLoad: {
                        GaugeParameter.Pid = BFPIDs.EngineLoad;
                        GaugeParameter.Decimals = 1;
                        GaugeParameter.Interval = 10;
                        GaugeParameter.SubInterval = 5;
                        GaugeParameter.EndRange = 100;
                        break;
                    }
                case GaugeTypes.EngineTorque: {
                        GaugeParameter.Pid = BFPIDs.EngineTorque;
                        GaugeParameter.Decimals = 1;
                        GaugeParameter.Interval = 10;
                        GaugeParameter.SubInterval = 5;
                        GaugeParameter.EndRange = 100;
                        break;
                    }
                case GaugeTypes.DriverTorque: {
                        GaugeParameter.Pid = BFPIDs.DriverTorque;
                        GaugeParameter.Decimals = 1;
                        GaugeParameter.Interval = 10;
                        GaugeParameter.SubInterval = 5;
                        GaugeParameter.EndRange = 100;
                        break;
                    }
                // DEF concentration bands nest between 25 and 34.5: good 31.5 sits inside the 30
                // to 33.5 warning limits, which sit inside the 25 to 34.5 danger limits.
                // StartRange 25 equals the low danger value.
                case GaugeTypes.DefConcentration: {
                        GaugeParameter.Pid = BFPIDs.DefConcentration;
                        GaugeParameter.Decimals = 1;
                        GaugeParameter.Interval = 5;
                        GaugeParameter.SubInterval = 1;
                        GaugeParameter.StartRange = 25;
                        GaugeParameter.EndRange = 40;
                        GaugeParameter.GoodRange = 31.5;
                        GaugeParameter.WarningLowRange.Value = 30;
                        GaugeParameter.WarningHighRange.Value = 33.5;
                        GaugeParameter.DangerLowRange.Value = 25;
                        GaugeParameter.DangerHighRange.Value = 34.5;
                        break;
                    }
                case GaugeTypes.Throttle: {
                        GaugeParameter.Pid = BFPIDs.ThrottlePos;
                        GaugeParameter.Decimals = 1;
                        GaugeParameter.Interval = 10;
                        GaugeParameter.SubInterval = 5;
                        GaugeParameter.EndRange = 100;
                        break;
                    }
                case GaugeTypes.AccelPedal: {
                        GaugeParameter.Pid = BFPIDs.AccPedalPos;
                        GaugeParameter.Decimals = 1;
                        GaugeParameter.Interval = 10;
                        GaugeParameter.SubInterval = 5;
                        GaugeParameter.EndRange = 100;
                        break;
                    }
                // The compass has no Pid; it sweeps a full 360 degrees starting at 270. An
                // EndRange of 360 with Interval 90 gives four major ticks, with minor ticks every
                // 22.5.
                case GaugeTypes.Compass: {
                        GaugeParameter.IsCompass = true;
                        GaugeParameter.Decimals = 0;
                        GaugeParameter.Interval = 90;
                        GaugeParameter.SubInterval = 22.5;
                        GaugeParameter.EndRange = 360;
                        GaugeParameter.ValueFontSize = Compass_ValueFontSize;
                        GaugeParameter.StartAngle = 270;
                        GaugeParameter.SweepAngle = 360;
                        GaugeParameter.KnobRadius = 13;
                        GaugeParameter.NeedleLength = 5;
                        GaugeParameter.NeedleThickness = 24;
                        break;
                    }
                // Counter gauges set Interval equal to EndRange (1000) with no minor ticks. The
                // miles and hours counters differ only in IsMilesCounter and their Pid.
                case GaugeTypes.MilesCounter: {
                        GaugeParameter.IsCounterGauge = true;
                        GaugeParameter.IsMilesCounter = true;
                        GaugeParameter.Pid = BFPIDs.Odometer;
                        GaugeParameter.Decimals = 0;
                        GaugeParameter.Interval = 1000;
                        GaugeParameter.SubInterval = 0;
                        GaugeParameter.EndRange = 1000;
                        break;
                    }
                case GaugeTypes.HoursCounter: {
                        GaugeParameter.IsCounterGauge = true;
                        GaugeParameter.IsMilesCounter = false;
                        GaugeParameter.Pid = BFPIDs.TotalHours;
                        GaugeParameter.Decimals = 0;
                        GaugeParameter.Interval = 1000;
                        GaugeParameter.SubInterval = 0;
                        GaugeParameter.EndRange = 1000;
                        break;
                    }
                // The input buffer has no Pid, is marked with IsAdapterBuffer, and sets only high
                // ranges: warning at 50 and danger at 80 of 100.
                case GaugeTypes.InputBuffer: {
                        GaugeParameter.IsAdapterBuffer = true;
                        GaugeParameter.Decimals = 0;
                        GaugeParameter.Interval = 10;
                        GaugeParameter.SubInterval = 0;
                        GaugeParameter.EndRange = 100;
                        GaugeParameter.WarningHighRange.Value = 50;
                        GaugeParameter.DangerHighRange.Value = 80;
                        break;
                    }
            }

            // The name is looked up in GaugeNames by the enum's integer value, so that array needs
            // an entry for every GaugeTypes value used.
            GaugeParameter.Name = GaugeNames[(int)GaugeParameter.GaugeType];
            // A text item of the same type is linked to this gauge through GraphicGaugeId. When
            // that text item's GraphicGaugeType is set, UpdateTextRanges passes this id to
            // GetGaugeParameter.
            TextParameter TextParameter = GetTextParameter(GaugeParameter.GaugeType);
            if (TextParameter != null) { TextParameter.GraphicGaugeId = GaugeParameter.GaugeId; }
            // UpdateGaugeRanges runs after the per-type values and UpdateMetricRanges, so its -999
            // visibility checks see the Values those steps leave. With IsNewGauge true, every
            // alert field comes from Data.RangeAlert whatever the fresh AudioAlert's flags are. If
            // CheckTextGauge is set and a matching text item exists, that item's ranges replace
            // all of this instead.
            UpdateMetricRanges(GaugeType, ref GaugeParameter, true);
            UpdateColors(GaugeParameter);
            UpdateGaugeRanges(GaugeParameter, Data.RangeAlert, new AudioAlert(), true, CheckTextGauge);
            return GaugeParameter;
        }
    }
}
