/*
 * Checks whether any sample in a block exceeds a power bound derived from a per-frequency maximum
 * level. ChangeFrequency records the current frequency, GetMaxLevel maps it to one MaxLevels
 * field, and ExceedsLimit turns that level into a linear bound and scans the block. A frequency
 * between two table points takes the stricter of the two neighbouring limits. Limits start from
 * MaxLevels.Default and can be replaced at any time.
 */
using System;
using System.Linq;
using ZenveNo.GeneralHardware.HitRem;
using ZenveNo.HardwareControl.HitRem;
using Tones;

namespace LevelLimits
{
    internal class NoiseLevelChecker : IToneGenerator
    {
        private int _frequency;
        private MaxLevels _maxLevels;

        public NoiseLevelChecker()
        {
            this.SetMaxLevels(MaxLevels.Default);
        }

        public MaxLevels GetMaxLevels()
        {
            return this._maxLevels;
        }

        public void SetMaxLevels(MaxLevels value)
        {
            this._maxLevels = value;
        }

        public void ChangeFrequency(int frequency)
        {
            this._frequency = frequency;
        }


        public bool ExceedsLimit(double[] samples)
        {
            // Fixed offsets totalling 144 dB are subtracted from the limit, so a limit of 100
            // gives -44 dB.
            double maxDb = this.GetMaxLevel() - 80.0 - 48.0 - 16.0;
            // This converts decibels to a power ratio: 10^(-44/10) is about 3.98e-5. Samples are
            // therefore compared as power values, not amplitudes.
            double maxLinear = Math.Pow(10, maxDb / 10);

            foreach (double sample in samples)
            {
                // The test is strictly greater, so a sample equal to the bound passes. The scan
                // stops at the first hit, and an empty block returns false.
                if (sample > maxLinear)
                {
                    return true;
                }
            }

            return false;
        }

        private double GetMaxLevel()
        {
            switch (this._frequency)
            {
                // Frequency 0 selects the broadband limit rather than any tone limit.
                case 0:
                    return _maxLevels.MaxBroadBand;
                case 125:
                    return _maxLevels.Max125Hz;
                case 250:
                    return _maxLevels.Max250Hz;
                case 500:
                    return _maxLevels.Max500Hz;
                case 750:
                    return _maxLevels.Max750Hz;
                case 1000:
                    return _maxLevels.Max1000Hz;
                case 1500:
                    return _maxLevels.Max1500Hz;
                case 2000:
                    return _maxLevels.Max2000Hz;
                case 3000:
                    return _maxLevels.Max3000Hz;
                case 4000:
                    return _maxLevels.Max4000Hz;
                case 6000:
                    return _maxLevels.Max6000Hz;
                case 8000:
                    return _maxLevels.Max8000Hz;
                default:
                    // Frequencies below 125, including negative ones, take the 125 Hz limit, and
                    // frequencies above 8000 take the 8000 Hz limit.
                    if (this._frequency < 125)
                    {
                        return _maxLevels.Max125Hz;
                    }
                    else if (this._frequency > 8000)
                    {
                        return _maxLevels.Max8000Hz;
                    }
                    else if (this._frequency < 250)
                    {
                        return Math.Min(_maxLevels.Max125Hz, _maxLevels.Max250Hz);
                    }
                    else if (this._frequency < 500)
                    {
                        return Math.Min(_maxLevels.Max250Hz, _maxLevels.Max500Hz);
                    }
                    else if (this._frequency < 750)
                    {
                        return Math.Min(_maxLevels.Max500Hz, _maxLevels.Max750Hz);
                    }
                    else if (this._frequency < 1000)
                    {
                        return Math.Min(_maxLevels.Max750Hz, _maxLevels.Max1000Hz);
                    }
                    else if (this._frequency < 1500)
                    {
                        return Math.Min(_maxLevels.Max1000Hz, _maxLevels.Max1500Hz);
                    }
                    else if (this._frequency < 2000)
                    {
                        return Math.Min(_maxLevels.Max1500Hz, _maxLevels.Max2000Hz);
                    }
                    else if (this._frequency < 3000)
                    {
                        return Math.Min(_maxLevels.Max2000Hz, _maxLevels.Max3000Hz);
                    }
                    else if (this._frequency < 4000)
                    {
                        return Math.Min(_maxLevels.Max3000Hz, _maxLevels.Max4000Hz);
                    }
                    else if (this._frequency < 6000)
                    {
                        return Math.Min(_maxLevels.Max4000Hz, _maxLevels.Max6000Hz);
                    }
                    else if (this._frequency < 8000)
                    {
                        return Math.Min(_maxLevels.Max6000Hz, _maxLevels.Max8000Hz);
                    }
                    else
                    {
                        throw new System.ArgumentException();
                    }
            }
        }
    }
}
