/*
 * Stores the monitor state in fields and sends every change to the device straight from the
 * setter, so reading a property never talks to the device. Channel masks are bit flags built as 1
 * << index, channel 0 being 1 and channel 1 being 2, and Connect uses 3 to switch both off after
 * clearing the fields.
 */
using ZenveNo.HardwareControl.Audiometer;

namespace Audiometry.Control
{
    /// <summary>
    /// The operator's monitor: on or off (channel mask 0), its level and which audiometer
	/// channels it hears.
    /// </summary>
    internal class MonitorControl : ControlBase, IMonitorControl
    {
        /// <summary>
        /// Indexed by audiometer channel; an index other than 0 or 1 throws when the array is
        /// touched, before any command is sent.
        /// </summary>
        readonly bool[] channels = new bool[2];
        double level;
        bool on;

        public MonitorControl(ControlHost host) : base(host)
        {
        }

        public bool On
        {
            get { return on; }
            set
            {
                on = value;
                CommandBus.SendCommand(CommandCode.SetMonitorChannel, 0, value ? SwitchState.On : SwitchState.Off);
            }
        }

        public double Level
        {
            get { return level; }
            set
            {
                level = value;
                // Sent in hundredths, so a level of 12.5 goes out as 1250.
                CommandBus.SendCommand(CommandCode.SetMonitorLevel, value * 100);
                if (LevelChanged != null)
                    LevelChanged(value);
            }
        }

        public bool this[int index]
        {
            get { return channels[index]; }
            set
            {
                channels[index] = value;
                CommandBus.SendCommand(CommandCode.SetMonitorChannel, 1 << index, value ? SwitchState.On : SwitchState.Off);
            }
        }

        public void SetHardwareCalibration(short frequency, double level, short correction)
        {
            // The level is scaled by 100 like Level; frequency and correction go out unchanged.
            CommandBus.SendCommand(CommandCode.MonitorCal_KEY, frequency, level * 100, correction);
        }

        public override void Connect()
        {
            on = false;
            for (int i = 0; i < channels.Length; i++)
                channels[i] = false;
            CommandBus.SendCommand(CommandCode.SetMonitorChannel, 3, SwitchState.Off);
        }

        public event LevelChangedDelegate LevelChanged;
    }
}
