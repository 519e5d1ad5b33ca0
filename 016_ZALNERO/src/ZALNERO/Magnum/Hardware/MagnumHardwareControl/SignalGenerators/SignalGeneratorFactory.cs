/*
 * Maps each SignalType value to a newly constructed generator, so every call returns an
 * independent instance with its own state. The constructor fetches the wave-file control once from
 * the hardware control, and every RegisteredDataGenerator created here shares it.
 * MirroredChannelGenerator instances receive the hardware control itself. Several cases name
 * classes by namespace because the same class name exists in two places.
 */
using System;
using BandPassNoiseGenerators;
using BrownNoise;
using ChirpSignals;
using ZenveNo.HardwareControl.Hardware;
using ZALNERO.Magnum.Hardware.MagnumHardwareControl.Hardware;
using IirNoiseGenerators;
using MirroredGenerators;
using RegisteredDataGenerators;
using SineGenerators;
using WarbleGenerators;
using WhiteNoiseGenerators;
using wJSPqcfJGUCovV0GNOw;

namespace ZALNERO.Magnum.Hardware.MagnumHardwareControl.SignalGenerators
{
    /// <summary>
    /// Signalgenerator Factory
    /// </summary>
    public class SignalGeneratorFactory
    {
        private readonly HardwareControl hardwareControl;
        private readonly wJSPqcfJGUCovV0GNOw.IWaveFileControl memoryStick;
        private readonly PcMicControl pcMicControl;

        #region Constructor
        /// <summary>
        /// Constructor
        /// </summary>
        public SignalGeneratorFactory(HardwareControl hardwareControl)
        {
            this.hardwareControl = hardwareControl;
            memoryStick = hardwareControl.GetControlInterface<wJSPqcfJGUCovV0GNOw.IWaveFileControl>();
            pcMicControl = new PcMicControl(hardwareControl);
        }
        #endregion

        #region CreateGenerator
        /// <summary>
        /// Retrieves signalgenerator used according to input.
        /// </summary>
        /// <param name="signal">A signalType the enum member</param>
        /// <returns>The signalgenerator based on the signalType</returns>
        public SignalGenerator CreateGenerator(SignalType signal, int index)
        {
            switch (signal)
            {
                case SignalType.None:
                    // None and Silence build two different classes that are both named
                    // SilenceGenerator, one from SilenceGenerators and one from SilenceSignals.
                    return new SilenceGenerators.SilenceGenerator();

                case SignalType.SineTone:
                    return new SineGenerator();

                case SignalType.Warble:
                    return new WarbleSignalGenerator();

                case SignalType.NarrowBandNoise:
                    // The returned band-pass generator has no filters until its Frequency is set.
                    return new BandPassNoiseGenerator();

                case SignalType.WhiteNoise:
                    return new WhiteNoiseGenerator();

                case SignalType.LowPassNoise:
                    return new IirNoiseGenerator();

                case SignalType.Silence:
                    return new SilenceSignals.SilenceGenerator();

                case SignalType.Stimulation:
                    // Index 0 makes SetEnabled register with true and index 1 with false, and
                    // GetIndex reports the same number. Both generators start disabled, so they
                    // return silence until enabled.
                    return new RegisteredDataGenerator(0, memoryStick);

                case SignalType.Recordings:
                    return new RegisteredDataGenerator(1, memoryStick);

                case SignalType.Speaker:
                    // Speaker mirrors the master channel unchanged and Cosim mirrors it negated.
                    // Neither follows a channel until MasterChannel is set.
                    return new MirroredChannelGenerator(hardwareControl, false);

                case SignalType.Cosim:
                    return new MirroredChannelGenerator(hardwareControl, true);

                case SignalType.PinkNoise:
                    // PinkNoise and PinkNoiseFiltered likewise build two different classes that
                    // share the name PinkNoiseGenerator.
                    return new PinkNoiseGenerators.PinkNoiseGenerator();

                case SignalType.Chirp:
                    return new ChirpGenerator();

                case SignalType.PinkNoiseFiltered:
                    return new PinkNoise.PinkNoiseGenerator();

                case SignalType.BrownNoise:
                    return new BrownNoiseGenerator();

                // Any value with no case, including an undefined integer cast to SignalType,
                // throws.
                default:
                    throw new ArgumentOutOfRangeException(nameof(signal));
            }
        }
        #endregion
    }
}
