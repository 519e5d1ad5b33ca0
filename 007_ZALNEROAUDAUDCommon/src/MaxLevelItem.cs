/*
 * Holds one intensity and frequency pair as plain mutable doubles. The constructor sets both
 * through the properties, and nothing checks or converts either value.
 */
using ZenveNo.AudiogramSuiteAndModuleInterface;

namespace ZALNERO.AUD.AUDCommon
{
    public class MaxLevelItem
    {
        private double _intensity;
        public double Intensity
        {
            get { return _intensity; }
            set { _intensity = value; }
        }

        private double _frequency;
        public double Frequency
        {
            get { return _frequency; }
            set { _frequency = value; }
        }

        public MaxLevelItem(double intensity, double frequency)
        {
            Intensity = intensity;
            Frequency = frequency;
        }
    }
}
