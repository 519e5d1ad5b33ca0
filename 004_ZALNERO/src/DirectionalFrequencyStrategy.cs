using System.Linq;
using ZALNERO.AUD.AUDLogic;

/// <summary>
/// Jump strategy that moves away from the start frequency in one direction,
/// then returns to it and continues in the other direction.
/// </summary>
class DirectionalFrequencyStrategy : JumpStrategyBase
{
    /// <summary>
    /// Holds +1 or -1, the side of the start frequency the store sequence visits next. Only Reset
    /// and GetStoreFrequency change it.
    /// </summary>
    private int direction = 1;

    public DirectionalFrequencyStrategy( int[] testFrequencies )
        : base( testFrequencies )
    {
        direction = 1;
    }

    public override int Reset()
    {
        direction = 1;
        return base.Reset();
    }

    /// <summary>
    /// Gets the next frequency according to a given frequency.
    /// </summary>
    /// <param name="a">The given frequency.</param>
    /// <returns>Returns the next frequency.</returns>
    public override int GetNextFrequency( double a )
    {
        int i = testFrequencies.IndexOf( (int)a );
        // An unknown frequency, or passing the list end or LastTestFrequency, returns to the start
        // frequency instead of wrapping.
        if ( ( i == -1 ) || ( i + 1 == testFrequencies.Count ) ||
            ( testFrequencies[ i + 1 ] > LastTestFrequency ) )
        {
            SetHighFrequencyState( GetStartFrequency() );
            return GetStartFrequency();
        }
        else
        {
            return testFrequencies[ i + 1 ];
        }
    }

    /// <summary>
    /// Gets the previous frequency according to a given frequency.
    /// </summary>
    /// <param name="a">The given frequency.</param>
    /// <returns>Returns the previous frequency.</returns>
    public override int GetPreviousFrequency( double a )
    {
        int i = testFrequencies.IndexOf( (int)a );
        if ( ( i == -1 ) || ( i - 1 < 0 ) || ( testFrequencies[ i - 1 ] < FirstTestFrequency ) )
        {
            SetHighFrequencyState( GetStartFrequency() );
            return GetStartFrequency();
        }
        else
        {
            return testFrequencies[ i - 1 ];
        }
    }


    public override int GetStoreFrequency( double a )
    {
        int i = testFrequencies.IndexOf( (int)a );
        // Positions are judged relative to the start frequency's index f.
        int f = testFrequencies.IndexOf( GetStartFrequency() );

        if ( i == f )
        {
            // When the start frequency is the first entry, storing at it always moves to index 1.
            if ( f == 0 )
                return testFrequencies[ 1 ];

            if ( i + direction < 0 )
                return testFrequencies.Last();

            if ( i + direction > testFrequencies.Count - 1 )
                return testFrequencies.First();

            return testFrequencies[ i + direction ];
        }

        // Below the start, storing keeps moving down. At the lower limit it returns to the start
        // and sets direction to +1, so the next store goes upward.
        if ( i < f ) // Left part of the edge
        {
            if ( i - 1 < 0 || testFrequencies[ i - 1 ] < FirstTestFrequency )
            {
                direction = 1;
                SetHighFrequencyState( testFrequencies[ f ] );
                return testFrequencies[ f ];
            }

            return testFrequencies[ i - 1 ];
        }

        // Right part of the edge
        if ( i + 1 == testFrequencies.Count || testFrequencies[ i + 1 ] > LastTestFrequency )
        {
            direction = -1;
            SetHighFrequencyState( testFrequencies[ f ] );
            return testFrequencies[ f ];
        }
        else
        {
            return testFrequencies[ i + 1 ];
        }
    }
}
