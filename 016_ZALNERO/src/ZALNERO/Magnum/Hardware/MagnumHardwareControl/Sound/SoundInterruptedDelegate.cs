/*
 * Signature for parameterless handlers called when sound output is interrupted.
 */
namespace ZALNERO.Magnum.Hardware.MagnumHardwareControl.Sound
{
    public delegate void SoundInterruptedDelegate();
}
