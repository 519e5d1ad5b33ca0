/*
 * Drives the device's ten diodes with SetLed commands carrying three 16-bit values: index, state
 * and color. Single diodes take indexes 0 to 7 and colored ones 8 and 9. Intensity and flash rate
 * are kept locally and sent to the device on every set. Connect turns every diode off.
 */
using System.Collections.Generic;
using ZenveNo.GeneralHardware.Auxiliary;

namespace ZALNERO.Thor.Common.HardwareControl
{
    /// <summary>
    /// The device's diodes: eight single diodes and two colored ones (green and red), sent with
    /// SetLed as index, state and color.
    /// </summary>
    internal class LedControl : ControlBase, ILedControl
    {
        private const int SingleDiodes = 8;
        private const int ColoredDiodes = 2;

        private short intensity;
        private short flashRate;

        public LedControl(ControlHost host) : base(host)
        {
        }

        public ILedGroup this[int index]
        {
            get { return null; }
        }

        public int SingleDiodeCount
        {
            get { return SingleDiodes; }
        }

        public IEnumerable<int> SingleDiodeIndexes
        {
            get
            {
                for (int i = 0; i < SingleDiodes; i++)
                    yield return i;
            }
        }

        public IEnumerable<int> ColoredDiodeIndexes
        {
            get
            {
                // Continues after the single diodes, so it yields 8 and 9.
                for (int i = 0; i < ColoredDiodes; i++)
                    yield return SingleDiodes + i;
            }
        }

        public IEnumerable<int> SupportedColors
        {
            get { return new int[] { 0, 1 }; }
        }

        /// <summary>
        /// The getter returns the last value set here, 0 until then, not a value read from the
        /// device.
        /// </summary>
        public short Intensity
        {
            get { return intensity; }
            set
            {
                intensity = value;
                CommandBus.SendCommand(CommandCode.SetLedIntensity, value);
            }
        }

        public short FlashRate
        {
            get { return flashRate; }
            set
            {
                flashRate = value;
                CommandBus.SendCommand(CommandCode.SetLedFlashRate, value);
            }
        }

        public void SetSingleDiode(int index, LedState state)
        {
            // Color 0 is always sent for a single diode.
            CommandBus.SendCommand(CommandCode.SetLed, index, state, 0);
        }

        public void SetSingleColoredDiode(int index, LedState state, int color)
        {
            CommandBus.SendCommand(CommandCode.SetLed, index, state, color);
        }

        public void Clear()
        {
            // Covers all ten indexes, 0 to 9, with one SetLed command each, so Clear sends ten
            // commands.
            for (int i = 0; i < SingleDiodes + ColoredDiodes; i++)
                CommandBus.SendCommand(CommandCode.SetLed, i, LedState.Off, 0);
        }

        public override void Connect()
        {
            Clear();
        }
    }
}
