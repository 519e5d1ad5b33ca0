/*
 * Declares a codec filter that gives coefficients and builds setup blocks per channel and
 * direction.
 */
namespace ZALNERO.Magnum.Hardware.MagnumHardwareControl.Hardware
{
    public interface ICodecFilter
    {
        double[] GetCoefficients();
        CodecSetupBlock[] GenerateSetup(int number, int channel, bool isInput);
    }
}
