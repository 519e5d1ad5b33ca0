/*
 * Keeps the audiometer's first monitor in step with the operator's choices and with channel 2's
 * output. The constructor converts the hardware level to the 0..100 scale and subscribes to the
 * test logic's OutputChannel2Changed. Dispose unsubscribes and drops the monitor, after which both
 * availability properties read false and nothing reaches the hardware. Changes to the enabled
 * flags push the state of both channels through UpdateOutput before raising their events.
 */
using System;
using ZALNERO.AUD.AUDCommon.Enums;
using ZALNERO.AUD.AUDLogic.TestLogic;
using ZenveNo.GeneralHardware.Audiometer;

namespace ZALNERO.AUD.AUDLogic.CommonLogic
{
    /// <summary>
    /// Monitor control logic: lets the operator listen to channel 1, channel 2 or both and sets the
    /// monitor level on a 0 to 100 scale spread over the monitor's level range. Channel 2 can be
    /// monitored only while it has an output.
    /// </summary>
    public class MonitorLogic : IDisposable
    {
        private readonly TestLogicBase testLogic;
        private IAudiometerMonitor monitor;
        private bool channel1Enabled;
        private bool channel2Enabled;
        private bool isAvailebelChannel2;
        private int monitorLevel;

        public MonitorLogic(IAudiometer audiometer, TestLogicBase testLogic)
        {
            this.testLogic = testLogic;
            monitor = audiometer.Monitor1;
            // Inverse of the setter's map: with MinLevel -10, MaxLevel 90 and Level 40, this gives
            // 50, with any fraction dropped by the cast. An empty or inverted range gives 0 and
            // avoids dividing by zero.
            monitorLevel = monitor.MaxLevel > monitor.MinLevel
                ? (int)((monitor.Level - monitor.MinLevel) * 100 / (monitor.MaxLevel - monitor.MinLevel))
                : 0;
            // Read once here. After that, only the OutputChannel2Changed handler keeps this flag
            // up to date.
            isAvailebelChannel2 = !testLogic.OutputChannel2.IsOff();
            testLogic.OutputChannel2Changed += TestLogicOutputChannel2Changed;
        }

        public bool IsAvailebelChannel1
        {
            get { return monitor != null; }
        }

        public bool IsAvailebelChannel2
        {
            get { return monitor != null && isAvailebelChannel2; }
        }

        public bool Channel1Enabled
        {
            get { return channel1Enabled; }
            set
            {
                if (channel1Enabled == value) return;
                // Also refuses switching on after Dispose, because the monitor is then null.
                if (value && !IsAvailebelChannel1) return;

                channel1Enabled = value;
                UpdateOutput();
                if (MonitorChannel1EnabledChanged != null) MonitorChannel1EnabledChanged(value);
            }
        }

        public bool Channel2Enabled
        {
            get { return channel2Enabled; }
            set
            {
                if (channel2Enabled == value) return;
                // Switching on is refused while channel 2 has no output; switching off always
                // proceeds.
                if (value && !IsAvailebelChannel2) return;

                channel2Enabled = value;
                UpdateOutput();
                if (MonitorChannel2EnabledChanged != null) MonitorChannel2EnabledChanged(value);
            }
        }

        public int MonitorLevel
        {
            get { return monitorLevel; }
            set
            {
                // Clamped before the comparison, so writing 150 when the level is already 100 does
                // nothing and raises no event.
                if (value < 0) value = 0;
                if (value > 100) value = 100;
                if (monitorLevel == value) return;

                monitorLevel = value;
                // Linear map from the 0..100 scale to the hardware range: with MinLevel -10 and MaxLevel
                // 90, level 50 gives 40.
                if (monitor != null) monitor.Level = monitor.MinLevel + (monitor.MaxLevel - monitor.MinLevel) * (value / 100.0);
                if (MonitorLevelChanged != null) MonitorLevelChanged(value);
            }
        }

        public event MonitorAvailebelChangedDelegate MonitorChannel1AvailebelChanged;
        public event MonitorAvailebelChangedDelegate MonitorChannel2AvailebelChanged;
        public event MonitorEnabledChangedDelegate MonitorChannel1EnabledChanged;
        public event MonitorEnabledChangedDelegate MonitorChannel2EnabledChanged;
        public event MonitorLevelChangedDelegate MonitorLevelChanged;

        private void TestLogicOutputChannel2Changed(OutputChannel outputChannel)
        {
            bool availebel = !outputChannel.IsOff();
            // Acts only when availability flips; output changes that keep channel 2 on, or keep it
            // off, are ignored.
            if (isAvailebelChannel2 == availebel) return;

            isAvailebelChannel2 = availebel;
            // Losing channel 2 also ends its monitoring.
            if (!availebel) Channel2Enabled = false;
            if (MonitorChannel2AvailebelChanged != null) MonitorChannel2AvailebelChanged(availebel);
        }

        private void UpdateOutput()
        {
            if (monitor == null) return;

            // Both channels are written every time. Sound is on only while at least one of them is
            // enabled.
            monitor[1] = channel1Enabled;
            monitor[2] = channel2Enabled;
            monitor.SoundOn = channel1Enabled || channel2Enabled;
        }

        public void Dispose()
        {
            // Unsubscribes first so channel 2 output changes no longer reach this instance, then
            // drops the monitor so later setters do not touch the hardware.
            testLogic.OutputChannel2Changed -= TestLogicOutputChannel2Changed;
            monitor = null;
        }
    }
}
