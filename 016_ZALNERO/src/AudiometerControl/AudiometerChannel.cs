using ZenveNo.GeneralHardware.Auxiliary;
using ZenveNo.HardwareControl.Audiometer;
using ZALNERO.Magnum.Hardware.MagnumHardwareControl;
using ZenveNo.HardwareControl;
using Audiometer.Pulsing;
using ZALNERO.Magnum.Hardware.MagnumHardwareControl.Audiometer;

namespace AudiometerControl
{
    /// <summary>
    /// Управление каналом аудиометра
    /// </summary>
    internal class AudiometerChannel : IAudiometerChannel
    {
        /// <summary>
        /// Both controls get the same hardware controller and channel number, so they address the
        /// same channel.
        /// </summary>
        private readonly AudiometerFilter _toneControl;
        /// <summary>
        /// This one object serves both Pulse and ToneSwitch, so both properties share its state.
        /// </summary>
        private readonly PulseToneSwitch _pulseControl;

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="hardwareControl">Контроллер аппаратуры</param>
        /// <param name="num">Номер канала</param>
        public AudiometerChannel(HardwareControl hardwareControl, int num)
        {
            _toneControl = new AudiometerFilter(hardwareControl, num);
            _pulseControl = new PulseToneSwitch(hardwareControl, num);
        }

        /// <summary>
        /// Управление фильтром
        /// </summary>
        public IFilter Filter
        {
            get { return _toneControl; }
        }

        /// <summary>
        /// Управление работой в режиме излучения пульсирующего звука
        /// </summary>
        public IPulse Pulse
        {
            get { return _pulseControl; }
        }

        /// <summary>
        /// Управление вкл/выкл канала
        /// </summary>
        public IToneSwitch ToneSwitch
        {
            // This returns the same instance as Pulse. A pulse setting and the tone on/off state
            // go through one object, and replacing either field affects both properties.
            get { return _pulseControl; }
        }
    }
}
