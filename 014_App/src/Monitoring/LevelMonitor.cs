/*
 * Holds an on/off flag and a level value behind the IMonitor properties. Both setters store any
 * value as given and raise no notification, so readers see only what the last caller wrote.
 */
namespace Monitoring
{
	internal class LevelMonitor : ZenveNo.GeneralHardware.HitRem.IMonitor
	{
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public LevelMonitor()
        {}

        private bool active;
        public bool Active
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return this.active; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set { this.active = value; }
        }

        private double level;
        /// <summary>
        /// Level takes any double, including negative or NaN values, since no range is enforced.
        /// </summary>
        public double Level
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return this.level; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set { this.level = value; }
        }
	}
}
