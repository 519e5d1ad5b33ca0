using System.Collections.Generic;
using System.Linq;
using ZALNERO.AUD.AUDLogic;

/// <summary>
/// Jump strategy that steps through the test frequencies in order, wrapping around at the ends.
/// </summary>
class LinearFrequencyStrategy : JumpStrategyBase
{
    /// <summary>
    /// Constructor. Creates a new instance.
    /// </summary>
    /// <param name="testFrequencies">TestFrequencies.</param>
    public LinearFrequencyStrategy( IEnumerable<int> testFrequencies )
        : base( testFrequencies )
    {
    }

    /// <summary>
    /// Gets the next freqency according to a given frequency.
    /// </summary>
    /// <param name="a">the given frequency.</param>
    /// <returns>Returns the next frequency.</returns>
    public override int GetNextFrequency( double a )
    {
        // The frequency is truncated to int before lookup. A value not in the list falls back to
        // the start frequency.
        int i = testFrequencies.IndexOf( (int)a );
        if ( i == -1 )
            return GetStartFrequency(); // should not enter here

        // Entries above LastTestFrequency are treated as past the end, so stepping wraps to the
        // first entry. With {250,500,1000,2000} and LastTestFrequency 1000, the step after 1000 is
        // 250.
        if ( ( i + 1 != testFrequencies.Count ) && ( testFrequencies[ i + 1 ] <= LastTestFrequency ) )
            return testFrequencies[ i + 1 ];

        return testFrequencies[ 0 ];
    }


    /// <summary>
    /// Gets the previous freqency according to a given frequency.
    /// </summary>
    /// <param name="a">the given frequency.</param>
    /// <returns>Returns the previous frequency.</returns>
    public override int GetPreviousFrequency( double a )
    {
        int i = testFrequencies.IndexOf( (int)a );
        if ( i == -1 )
            return GetStartFrequency(); // should not enter here

        // Entries below FirstTestFrequency are treated as past the start, so stepping wraps to the
        // last entry of the list.
        if ( ( i - 1 >= 0 ) && ( testFrequencies[ i - 1 ] >= FirstTestFrequency ) )
            return testFrequencies[ i - 1 ];

        return testFrequencies.Last();
    }

    
    public override int GetStoreFrequency( double a )
    {
        // Storing advances exactly like GetNextFrequency.
        return this.GetNextFrequency(a);
    }
}
