/*
 * Drives one of two monitor outputs. It sends command 1312 with two pin masks, the monitor index
 * and an attenuation byte. Changes to On or to either input flag resend the whole command through
 * Write. A Level change sends only the index and attenuation, and only while the monitor is on.
 * Write also runs each time the hardware raises ConnectCalled, so anything set before connecting
 * reaches the device afterwards. Monitor 0 uses the Mux1 and Mux2 pins; any other index uses Mux4
 * and Mux3.
 */
using ZenveNo.HardwareControl.Audiometer;
using ZenveNo.StandardCommunication;
using ZALNERO.Magnum.Hardware.MagnumHardwareControl;

namespace MonitorControls
{
    class MonitorControl : IMonitorControl
    {
        bool enabled;
        double level;
        readonly int index;
        /// <summary>
        /// One flag per input, addressed through the indexer. Indices other than 0 and 1 throw
        /// IndexOutOfRangeException.
        /// </summary>
        readonly bool[] inputsEnabled = new bool[2];
        readonly IStandardCommunication communication;

        public event LevelChangedDelegate LevelChanged;

        internal MonitorControl(HardwareControl hardware, int index)
        {
            this.index = index;
            communication = hardware.Communication;

            // The handler re-sends the full state whenever the hardware connects.
            hardware.ConnectCalled += CommunicationConnected;
        }

        #region Implementation IMonitorControl

        public bool On
        {
            get
            {
                return enabled;
            }
            set
            {
                // The command is sent only on a real change, so setting the same value twice sends
                // nothing.
                if (enabled != value)
                {
                    enabled = value;
                    Write();
                }
            }
        }

        /// <summary>
        /// Builds both masks from the current state. While on, each input's mux bit goes into pins1
        /// if that input is enabled and into pins2 if not. While off, both of this monitor's bits
        /// go into pins2 and pins1 stays None.
        /// </summary>
        void Write()
        {
            MonitorPins pins1 = MonitorPins.None;
            MonitorPins pins2 = MonitorPins.None;

            if (enabled)
            {
                if (index == 0)
                {
                    if (inputsEnabled[0])
                    {
                        pins1 |= MonitorPins.Mux1;
                    }
                    else
                    {
                        pins2 |= MonitorPins.Mux1;
                    }
                    if (inputsEnabled[1])
                    {
                        pins1 |= MonitorPins.Mux2;
                    }
                    else
                    {
                        pins2 |= MonitorPins.Mux2;
                    }
                }
                else
                {
                    if (inputsEnabled[0])
                    {
                        pins1 |= MonitorPins.Mux4;
                    }
                    else
                    {
                        pins2 |= MonitorPins.Mux4;
                    }
                    if (inputsEnabled[1])
                    {
                        pins1 |= MonitorPins.Mux3;
                    }
                    else
                    {
                        pins2 |= MonitorPins.Mux3;
                    }
                }
            }
            else
            {
                if (index == 0)
                {
                    pins2 |= MonitorPins.Mux1 | MonitorPins.Mux2;
                }
                else
                {
                    pins2 |= MonitorPins.Mux3 | MonitorPins.Mux4;
                }
            }

            var pars = new Parameters();
            // Byte order is pins2, pins1, index, then attenuation. WriteLevel depends on the last
            // two keeping this order.
            pars.Write((byte)pins2);
            pars.Write((byte)pins1);
            pars.Write((byte)index);
            // Maps level to attenuation on a 0–60 scale. Level 100 gives 0, level 0 gives 60, and
            // level 50 gives 30.
            pars.Write((byte)((100D - level) / 100D * 60));

            communication.SendCommand(1312, ref pars);
        }

        public double Level
        {
            get
            {
                return level;
            }
            set
            {
                if (level != value)
                {
                    level = value;
                    // While off, the new level is only stored. The next Write sends it.
                    if (enabled)
                    {
                        WriteLevel();
                    }
                }
            }
        }

        void WriteLevel()
        {
            var pars = new Parameters();

            // Position 2 is where the index byte sits in Write, after the two pin bytes. This
            // method does not set those two bytes.
            pars.Position = 2;
            pars.Write((byte)index);
            // Scales to 60 as in Write, so level 75 gives 15 in both.
            pars.Write((byte)((100D - level) / 100D * 60));

            communication.SendCommand(1312, ref pars);
        }

        /// <summary>
        /// This parameter shadows the monitor index field. Here it selects input 0 or 1.
        /// </summary>
        public bool this[int index]
        {
            get
            {
                return inputsEnabled[index];
            }
            set
            {
                if (inputsEnabled[index] != value)
                {
                    inputsEnabled[index] = value;
                    Write();
                }
            }
        }

        public void SetHardwareCalibration(short frequency, double level, short corection)
        {
        }

        #endregion

        void CommunicationConnected()
        {
            Write();
        }
    }
}
