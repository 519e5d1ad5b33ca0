using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace ZenveNo.HitRemCore
{
    /// <summary>
    /// Sequence of frequencies used as the common exchange basis between HitRem and a client.
    /// </summary>
    /// <remarks>
    /// The sequence is equidistant at a logarithmic scale. An octave is sectioned into 24 steps.
    /// </remarks>
    public class OctaveFrequencies : IList<int>
    {
        #region [ Variables ]

        /// <summary>
        /// Index 16 is 100 Hz and index 176 is 10000 Hz in FrequencyArray.
        /// </summary>
        public const int DefaultStartIndex = 16;
        public const int DefaultEndIndex = 176;

        /// <summary>
        /// Singleton instance.
        /// </summary>
        public static readonly OctaveFrequencies Instance = new OctaveFrequencies();

        /// <summary>
        /// Sequence of frequencies
        /// </summary>
        public readonly int[] FrequencyArray = new int[] {
		    63,   65,   67,   69,    71,   73,   75,   77,   80,   82,   
		    84,   87,   89,   92,    94,   97,  100,  103,  106,  109,  
		    112,  115,  119,  122,   125,  130,  133,  137,  141,  145,  
		    150,  154,  160,  163,   168,  173,  178,  183,  188,  194,  
		    200,  205,  211,  218,   224,  230,  237,  244,  250,  259,
            266,  274,  282,  290,   299,  307,  315,  325,  335,  345,
            355,  365,  376,  387,   400,  410,  422,  434,  447,  460,
            473,  487,  500,  520,   530,  550,  560,  580,  600,  610,
            630,  650,  670,  690,   710,  730,  750,  770,  800,  820,
            840,  870,  890,  920,   940,  970, 1000, 1030, 1060, 1090,
           1120, 1150, 1190, 1220,  1250, 1300, 1330, 1370, 1410, 1450,
           1500, 1540, 1600, 1630,  1680, 1730, 1780, 1830, 1880, 1940,
           2000, 2050, 2110, 2180,  2240, 2300, 2370, 2440, 2500, 2590,
           2660, 2740, 2820, 2900,  3000, 3070, 3150, 3250, 3350, 3450,
           3550, 3650, 3760, 3870,  4000, 4100, 4220, 4340, 4470, 4600,
           4730, 4870, 5000, 5200,  5300, 5500, 5600, 5800, 6000, 6100,
           6300, 6500, 6700, 6900,  7100, 7300, 7500, 7700, 8000, 8200, 
           8400, 8700, 9000, 9200,  9400, 9700, 10000, 10300, 10600, 10900,
          11200, 11500, 11900, 12200, 12500, 13000, 13300, 13700, 14000, 14500,
          15000, 15400, 16000, 16300, 16800, 17300, 18000, 18300, 18800, 19400,
		  20000
	    };

        /// <summary>
        /// Must equal the length of FrequencyArray. The 201 entries run from 63 Hz at index 0 to
        /// 20000 Hz at index 200, and 24 indices span one octave (index 24 is 125 Hz, index 48 is
        /// 250 Hz).
        /// </summary>
        public const int Count = 201;
        #endregion

        #region [ Construction ]

        /// <summary>
        /// Singleton, private construction.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private OctaveFrequencies()
        {
        }
        #endregion

        #region [ Methods ]

        /// <summary>
        /// Gets the index of the closest frequency to a given frequency.
        /// </summary>
        /// <remarks>
        /// Returns the index of the greater of the two frequencies closest to the given frequency to "round up"
        /// when given frequency is equal to half the sum of the frequencies at the two indices.
        /// </remarks>
        /// <param name="frequency">Frequency in Hz.</param>
        /// <param name="resolution">Resolution in fractions of an octave. 1, 3, 6, 12 or 24.</param>
        /// <returns>Index of closest frequency.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public int FindClosestIndex(int frequency, int resolution)
        {
            // BinarySearch relies on FrequencyArray being sorted ascending. A miss returns the
            // complement of the index of the next larger entry, so the search always rounds up
            // before the resolution is applied.
            int index = Array.BinarySearch(FrequencyArray, frequency);
            int step = GetStep(resolution);
            if (index < 0)
                index = ~index;

            // Adjust for resolution.
            if (index % step != 0)
                index += step - index % step;

            // Rounding up to a multiple of step keeps the result on the coarser grid, e.g. 103 Hz
            // at resolution 12 moves from index 17 to 18. Index 0 has no lower neighbour, so
            // anything at or below 63 Hz returns 0.
            if (index == 0)
                return index;

            // The rounded index must stay inside the array. Above 20000 Hz, or above the last
            // multiple of step (index 192, 16000 Hz, at resolution 1), the index passes the end
            // and the last grid index is returned.
            if (index >= Count)
                return (Count - 1) / step * step;
            int high = this[index];
            int low = this[index - step];

            // Ties go to the higher entry: 103 Hz at resolution 12 is 3 Hz from both 100 and 106
            // and returns index 18.
            if (high - frequency <= frequency - low)
                return index;

            return index - step;
        }

        /// <summary>
        /// Gets the closest frequency to a given frequency.
        /// </summary>
        /// <remarks>
        /// Returns the greater of the two frequencies closest to the given frequency to "round up"
        /// when given frequency is equal to half the sum of the frequencies at the two indices.
        /// </remarks>
        /// <param name="frequency">Frequency in Hz.</param>
        /// <param name="resolution">Resolution in fractions of an octave. 1, 3, 6, 12 or 24.</param>
        /// <returns>Closest frequency.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public int FindClosestFrequency(int frequency, int resolution)
        {
            // Same search and rounding as FindClosestIndex, returning the frequency instead of the
            // index; the same range limits apply.
            int index = Array.BinarySearch(FrequencyArray, frequency);
            int step = GetStep(resolution);
            if (index < 0)
                index = ~index;

            // Adjust for resolution.
            if (index % step != 0)
                index += step - index % step;

            if (index == 0)
                return FrequencyArray[0];

            if (index >= Count)
                return FrequencyArray[(Count - 1) / step * step];
            int high = FrequencyArray[index];
            int low = FrequencyArray[index - step];

            if (high - frequency <= frequency - low)
                return high;

            return low;
        }

        /// <summary>
        /// Gets the sample step needed to achieve a desired resolution in fractions of an octave.
        /// </summary>
        /// <param name="resolution">Resolution is 24, 12, 6, 3 or 1.</param>
        /// <returns>Step.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public int GetStep(int resolution)
        {
            // Each step is 24 divided by the resolution, which is the number of indices between
            // neighbouring grid points. Any other resolution throws ArgumentException.
            switch (resolution)
            {
                case 24:
                    return 1;

                case 12:
                    return 2;

                case 6:
                    return 4;

                case 3:
                    return 8;

                case 1:
                    return 24;

                default:
                    throw new ArgumentException();
            }
        }
        #endregion

        #region [ IList<int> ]

        /// <summary>
        /// This returns the raw BinarySearch result, so a frequency off the grid gives a negative
        /// value that need not be -1.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public int IndexOf(int item)
        {
            return Array.BinarySearch(FrequencyArray, item);
        }

        /// <summary>
        /// Every mutator throws because the grid is fixed.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Insert(int index, int item)
        {
            throw new NotSupportedException("Collection is read-only.");
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void RemoveAt(int index)
        {
            throw new NotSupportedException("Collection is read-only.");
        }

        public int this[int index]
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return FrequencyArray[index]; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { throw new NotSupportedException("Collection is read-only."); }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Add(int item)
        {
            throw new NotSupportedException("Collection is read-only.");
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Clear()
        {
            throw new NotSupportedException("Collection is read-only.");
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool Contains(int item)
        {
            return Array.BinarySearch(FrequencyArray, item) >= 0;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void CopyTo(int[] array, int arrayIndex)
        {
            FrequencyArray.CopyTo(array, arrayIndex);
        }

        int ICollection<int>.Count
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return Count; }
        }

        public bool IsReadOnly
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return true; }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool Remove(int item)
        {
            throw new NotSupportedException("Collection is read-only.");
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public IEnumerator<int> GetEnumerator()
        {
            return ((IEnumerable<int>)FrequencyArray).GetEnumerator();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return FrequencyArray.GetEnumerator();
        }
        #endregion
    }
}
