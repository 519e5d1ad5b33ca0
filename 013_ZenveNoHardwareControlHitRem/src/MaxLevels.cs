/*
 * Stores a maximum for the broadband level and for eleven bands from 125 Hz to 8000 Hz, with a
 * preset that sets all twelve to 200.
 */
namespace ZenveNo.HardwareControl.HitRem
{
    public struct MaxLevels
    {
        public static MaxLevels Default
        {
            get {
                // A new value is built on each read, so edits to one returned copy never reach
                // later reads; default(MaxLevels) instead leaves every field at 0.
                return new MaxLevels
                {
                    MaxBroadBand = 200,
                    Max125Hz = 200,
                    Max250Hz = 200,
                    Max500Hz = 200,
                    Max750Hz = 200,
                    Max1000Hz = 200,
                    Max1500Hz = 200,
                    Max2000Hz = 200,
                    Max3000Hz = 200,
                    Max4000Hz = 200,
                    Max6000Hz = 200,
                    Max8000Hz = 200,
                };
            }
        }

        public double MaxBroadBand;
        /// <summary>
        /// Band fields follow in rising frequency order.
        /// </summary>
        public double Max125Hz;
        public double Max250Hz;
        public double Max500Hz;
        public double Max750Hz;
        public double Max1000Hz;
        public double Max1500Hz;
        public double Max2000Hz;
        public double Max3000Hz;
        public double Max4000Hz;
        public double Max6000Hz;
        public double Max8000Hz;
    }
}
