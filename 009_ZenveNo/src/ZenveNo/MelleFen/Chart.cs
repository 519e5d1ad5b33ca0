/*
 * Maps a fixed list of 19 frequencies, from 125 to 20000, to horizontal screen positions for the
 * chart's current layout. Both GetNewPositions overloads fill a fresh dictionary by asking
 * GetXPositionForFrequency about each frequency. That method queries the coordinate systems from
 * CoordinateSystems in turn. The second overload shifts every position left by a caller-supplied
 * offset, so the results can be expressed relative to another origin.
 */
using System.Collections.Generic;

namespace ZenveNo.MelleFen
{
    public partial class Chart
    {
        /// <summary>
        /// The dictionary starts empty and each frequency appears once, so every ContainsKey test
        /// passes and all 19 keys are added. A frequency that no coordinate system can place is
        /// stored as -1.
        /// </summary>
        public System.Collections.Generic.Dictionary<int, int> GetNewPositions()
        {
            System.Collections.Generic.Dictionary<int, int> positions = new System.Collections.Generic.Dictionary<int, int>();
            
            if (!positions.ContainsKey(125)) positions.Add(125, GetXPositionForFrequency(125));
            if (!positions.ContainsKey(250)) positions.Add(250, GetXPositionForFrequency(250));
            if (!positions.ContainsKey(500)) positions.Add(500, GetXPositionForFrequency(500));
            if (!positions.ContainsKey(750)) positions.Add(750, GetXPositionForFrequency(750));
            if (!positions.ContainsKey(1000)) positions.Add(1000, GetXPositionForFrequency(1000));
            if (!positions.ContainsKey(1500)) positions.Add(1500, GetXPositionForFrequency(1500));
            if (!positions.ContainsKey(2000)) positions.Add(2000, GetXPositionForFrequency(2000));
            if (!positions.ContainsKey(3000)) positions.Add(3000, GetXPositionForFrequency(3000));
            if (!positions.ContainsKey(4000)) positions.Add(4000, GetXPositionForFrequency(4000));
            if (!positions.ContainsKey(6000)) positions.Add(6000, GetXPositionForFrequency(6000));
            if (!positions.ContainsKey(8000)) positions.Add(8000, GetXPositionForFrequency(8000));
            if (!positions.ContainsKey(9000)) positions.Add(9000, GetXPositionForFrequency(9000));
            if (!positions.ContainsKey(10000)) positions.Add(10000, GetXPositionForFrequency(10000));
            if (!positions.ContainsKey(11200)) positions.Add(11200, GetXPositionForFrequency(11200));
            if (!positions.ContainsKey(12500)) positions.Add(12500, GetXPositionForFrequency(12500));
            if (!positions.ContainsKey(14000)) positions.Add(14000, GetXPositionForFrequency(14000));
            if (!positions.ContainsKey(16000)) positions.Add(16000, GetXPositionForFrequency(16000));
            if (!positions.ContainsKey(18000)) positions.Add(18000, GetXPositionForFrequency(18000));
            if (!positions.ContainsKey(20000)) positions.Add(20000, GetXPositionForFrequency(20000));

            // Each call returns a new dictionary, so the caller may change it without touching the
            // chart.
            return positions;
        }
        /// <summary>
        /// Uses the same frequencies, but subtracts offsetX from each position. A position of 300
        /// with offsetX 40 is stored as 260, and an unplaced frequency becomes -1 - 40 = -41.
        /// </summary>
        public System.Collections.Generic.Dictionary<int, int> GetNewPositions(int offsetX)
        {
            System.Collections.Generic.Dictionary<int, int> positions = new System.Collections.Generic.Dictionary<int, int>();

            if (!positions.ContainsKey(125)) positions.Add(125, GetXPositionForFrequency(125) - offsetX);
            if (!positions.ContainsKey(250)) positions.Add(250, GetXPositionForFrequency(250) - offsetX);
            if (!positions.ContainsKey(500)) positions.Add(500, GetXPositionForFrequency(500) - offsetX);
            if (!positions.ContainsKey(750)) positions.Add(750, GetXPositionForFrequency(750) - offsetX);
            if (!positions.ContainsKey(1000)) positions.Add(1000, GetXPositionForFrequency(1000) - offsetX);
            if (!positions.ContainsKey(1500)) positions.Add(1500, GetXPositionForFrequency(1500) - offsetX);
            if (!positions.ContainsKey(2000)) positions.Add(2000, GetXPositionForFrequency(2000) - offsetX);
            if (!positions.ContainsKey(3000)) positions.Add(3000, GetXPositionForFrequency(3000) - offsetX);
            if (!positions.ContainsKey(4000)) positions.Add(4000, GetXPositionForFrequency(4000) - offsetX);
            if (!positions.ContainsKey(6000)) positions.Add(6000, GetXPositionForFrequency(6000) - offsetX);
            if (!positions.ContainsKey(8000)) positions.Add(8000, GetXPositionForFrequency(8000) - offsetX);
            if (!positions.ContainsKey(9000)) positions.Add(9000, GetXPositionForFrequency(9000) - offsetX);
            if (!positions.ContainsKey(10000)) positions.Add(10000, GetXPositionForFrequency(10000) - offsetX);
            if (!positions.ContainsKey(11200)) positions.Add(11200, GetXPositionForFrequency(11200) - offsetX);
            if (!positions.ContainsKey(12500)) positions.Add(12500, GetXPositionForFrequency(12500) - offsetX);
            if (!positions.ContainsKey(14000)) positions.Add(14000, GetXPositionForFrequency(14000) - offsetX);
            if (!positions.ContainsKey(16000)) positions.Add(16000, GetXPositionForFrequency(16000) - offsetX);
            if (!positions.ContainsKey(18000)) positions.Add(18000, GetXPositionForFrequency(18000) - offsetX);
            if (!positions.ContainsKey(20000)) positions.Add(20000, GetXPositionForFrequency(20000) - offsetX);

            return positions;
        }

        /// <summary>
        /// Calculates the new X position of a specified frequency when the windows size changes
        /// </summary>
        internal int GetXPositionForFrequency(int i)
        {
            // CoordinateSystems builds a new array of the chart's coordinate systems on each read,
            // and the first system that gives a nonzero position wins.
            foreach (CoordinateSystem cs in CoordinateSystems)
            {
                int xpos = cs.GetXposOffFrequency(i);
                // Zero is treated as no answer, so a system that would place the frequency at x =
                // 0 is passed over in favour of the next one.
                if (xpos != 0)
                    return xpos;
            }
            // -1 marks that no coordinate system placed the frequency, including the case of an
            // empty coordinate system list.
            return -1;
        }
    }
}
