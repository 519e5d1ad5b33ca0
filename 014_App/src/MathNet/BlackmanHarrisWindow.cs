// Stands for BlackmanHarrisWindow of the old MathNet.SignalProcessing library, which is not
// served; the window comes from MathNet.Numerics 5 (Window.BlackmanHarris).
namespace MathNet.SignalProcessing.Windowing
{
    internal class BlackmanHarrisWindow
    {
        public int Width { get; set; }

        public double[] CopyToArray()
        {
            return MathNet.Numerics.Window.BlackmanHarris(Width);
        }
    }
}
