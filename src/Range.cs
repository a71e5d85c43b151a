/*
 * Holds per-gauge audio alert settings. AudioAlert carries update flags, display text and one
 * Range, and Range holds the threshold value together with its show, warm-up and alert state. A
 * Value of -999 marks a range as unset; HasRange tests for it and Reset restores it.
 */
using Android.OS;
using System;

namespace FennoVan
{
    public class AudioAlert
    {
        public bool IsAlertIconGauge = false;
        public bool IsAlertIconTPMSGauge = false;

        public bool UpdateAudioAlert = false;

        public bool UpdateAlertShow = false;
        public bool UpdateAlertWarmUp = false;
        public bool UpdateAlertCount = false;
        public bool UpdateAlertTimeout = false;
        public bool UpdateAlertFile = false;

        public bool UpdateAudioVolume = false;
        public bool UpdateAlertTTS = false;
        public bool UpdateAlertPitch = false;
        public bool UpdateTTSVolume = false;

        public string Title = "";
        public string TTSGaugeName = Language.Base.AudioAlert_CurrentGauge;
        public string AlertShowText = "";
        public Range Range = new Range();
    }
    
    public class Range
    {
        public bool Show = false;
        public bool Shown = false;
        public int WarmUpTime = 0;
        public bool IsShowAlert = false;

        public bool HasRange
        {
            get
            {
                return Value != -999;
            }
        }

        public double Value = -999;

        /// <summary>
        /// For RPM the stored value is divided by 100, so 3500 returns 35; other gauge types return
        /// Value as it is.
        /// </summary>
        public double GaugeRange(BfVehicleDash.GaugeTypes TypeId)
        {
            if (TypeId == BfVehicleDash.GaugeTypes.RPM)
                return Value / 100;
            else
                return Value;
        }

        public Audio.Alert Alert = new Audio.Alert();

        public Range()
        {
        }

        #region Methods

        public void Copy(Range FromRange)
        {
            Show = FromRange.Show;
            Shown = FromRange.Shown;
            Value = FromRange.Value;
            WarmUpTime = FromRange.WarmUpTime;
            IsShowAlert = FromRange.IsShowAlert;
            Alert = FromRange.Alert;
        }

        /// <summary>
        /// Returns every field to its initial state, including a new Alert.
        /// </summary>
        public void Reset()
        {
            Show = false;
            Shown = false;
            Value = -999;
            WarmUpTime = 0;
            IsShowAlert = false;
            Alert = new Audio.Alert();
        }

        #endregion
    }
}
