/*
 * Contract with five double levels, named CD1, CD2 and Mic1 to Mic3, that can be read and written.
 */
namespace ZALNERO.ABControlPanel.Configuration
{
    internal interface ISpeechInputLevels
    {
        double CD1Level { get; set; }
        double CD2Level { get; set; }
        double Mic1Level { get; set; }
        double Mic2Level { get; set; }
        double Mic3Level { get; set; }
    }
}
