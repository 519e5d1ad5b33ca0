using System;
using ZALNERO.AUD.AUDData;
using ZenveNo.GeneralHardware.Audiometer;

namespace ZALNERO.AUD.AUDLogic.CommonLogic
{
    /// <summary>
    /// TalkBack control logic
    /// </summary>
    public class TalkBackLogic
    {
        /// <summary>
        ///     Reference to the main logic
        /// </summary>
        private readonly MainLogic MainLogic;

        /// <summary>
        ///     Caches Talk Back minimum level, so in cas of the disconnection
        ///     you will know, what you was setting...
        /// </summary>
        private readonly double MinValue;

        /// <summary>
        ///     talk Back level range (MaxLevel - MinValue)
        /// </summary>
        private readonly double RangeValues;

        /// <summary>
        ///     Talk Back hardware reference
        /// </summary>
        private readonly ITalkBack TalkBack;

        /// <summary>
        ///     Talk Back enabled flag
        /// </summary>
        private bool _enabled = false;

        /// <summary>
        ///     Talk Back level cache
        /// </summary>
        private double _Level;

        /// <summary>
        ///     Talk back level changed event
        /// </summary>
        /// <remarks>
        ///     Use this event to observe the talk back level
        /// </remarks>
        private TalkBackLevelChangedDelegate TalkBackLevelChangedEvent;

        /// <summary>
        ///     Talk back enabled changed event
        /// </summary>
        /// <remarks>
        ///     Use this event to observe the talkback enabled flag
        /// </remarks>
        private TalkBackEnabledChangedDelgate TalkBackEnagledChangedEvent;

        /// <summary>
        ///     Talk Back logic ctor
        /// </summary>
        /// <param name="audiometer">Audiometer</param>
        /// <param name="mainLogic">AUD main logic ref</param>
        public TalkBackLogic(IAudiometer audiometer, MainLogic mainLogic)
        {
            MainLogic = mainLogic;

            TalkBack = audiometer.TalkBack;

            // Without talk-back hardware, MinValue, RangeValues and _Level keep their defaults of
            // 0, and every setter below returns early, so nothing is sent to a device.
            if (TalkBack == null) return;

            MinValue = TalkBack.MinLevel;
            // The hardware span is mapped onto a 0..120 slider. For example, MinLevel -10 and
            // MaxLevel 50 give a range of 60.
            RangeValues = (TalkBack.MaxLevel - MinValue) / 1;
            _Level = RangeValues != 0 ? (TalkBack.Level - MinValue) * 120.0 / RangeValues : 0;
        }

        private void Protocol_LinkingChanged(Session linking)
        {
            // Only a linking change to a session other than the current one switches talk-back
            // off.
            if (linking.IsCurrentSession) return;
            Enabled = false;
        }

        /// <summary>
        ///     Talk Back slider enabled
        /// </summary>
        public bool Enabled
        {
            get => _enabled;
            set
            {
                // A repeated value neither touches the hardware nor raises the event.
                if (_enabled == value) return;

                // With no hardware the flag always stays false, so observers never see talk-back
                // enabled.
                if (TalkBack == null) return;

                _enabled = value;
                TalkBack.SoundOn = value;
                TalkBackEnagledChangedEvent?.Invoke(value);
            }
        }

        /// <summary>
        ///     Talk Back value
        /// </summary>
        public double TalkBackLevel
        {
            get => _Level;
            set
            {
                if (TalkBack == null) return;
                // The comparison is made before clamping, so 130 while the level is already 120
                // repeats the hardware write and the event.
                if (_Level == value) return;

                // Slider values are kept within 0..120 before scaling.
                if (value < 0) value = 0;

                if (value > 120) value = 120;

                _Level = value;

                // Linear map from slider to hardware. With MinValue -10 and range 60, slider 60
                // gives -10 + 60 * 0.5 = 20. The event below carries the slider value, not this
                // hardware value.
                TalkBack.Level = MinValue + RangeValues * (value / 120.0);

                if (TalkBackLevelChangedEvent != null)
                    TalkBackLevelChangedEvent(value);
            }
        }

        /// <summary>
        ///     Talkback level changed event
        /// </summary>
        /// <remarks>
        ///     Use this event to observe the talk back level
        /// </remarks>
        public event TalkBackLevelChangedDelegate TalkBackLevelChanged
        {
            add => TalkBackLevelChangedEvent =
                (TalkBackLevelChangedDelegate) Delegate.Combine(TalkBackLevelChangedEvent, value);
            remove => TalkBackLevelChangedEvent =
                (TalkBackLevelChangedDelegate) Delegate.Remove(TalkBackLevelChangedEvent, value);
        }

        /// <summary>
        ///     Talkback enabled changed event
        /// </summary>
        /// <remarks>Use this event to observe the talkback enabled flag</remarks>
        public event TalkBackEnabledChangedDelgate TalkBackEnagledChanged
        {
            add => TalkBackEnagledChangedEvent =
                (TalkBackEnabledChangedDelgate) Delegate.Combine(TalkBackEnagledChangedEvent, value);
            remove => TalkBackEnagledChangedEvent =
                (TalkBackEnabledChangedDelgate) Delegate.Remove(TalkBackEnagledChangedEvent, value);
        }
    }
}
