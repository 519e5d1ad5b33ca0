using System;
using System.Collections.Generic;
using System.Linq;
using ZALNERO.AUD.AUDLogic.JumpStrategyBase;

/// <summary>
/// Base of the jump strategies: holds the ascending test frequencies, the limits set by
/// SetMinMaxFrequency and the start frequency (1000 Hz, 12500 Hz in the zoomed high range).
/// </summary>
abstract class JumpStrategyBase : IJumpStrategy
{
    protected readonly List<int> testFrequencies;

    protected JumpStrategyBase( IEnumerable<int> testFrequencies )
    {
        this.testFrequencies = testFrequencies.OrderBy( n => n ).ToList();
        HighFrequencyState = HighFrequencyState.Normal;
        FirstTestFrequency = this.testFrequencies.Count > 0 ? this.testFrequencies.First() : 0;
        LastTestFrequency = this.testFrequencies.Count > 0 ? this.testFrequencies.Last() : 0;
    }

    public HighFrequencyState HighFrequencyState { get; set; }

    /// <summary>
    /// Lowest frequency the strategy may go to.
    /// </summary>
    protected int FirstTestFrequency { get; private set; }

    /// <summary>
    /// Highest frequency the strategy may go to.
    /// </summary>
    protected int LastTestFrequency { get; private set; }

    public abstract int GetNextFrequency( double a );

    public abstract int GetPreviousFrequency( double a );

    public abstract int GetStoreFrequency( double a );

    public virtual int Reset()
    {
        return GetStartFrequency();
    }

    public void SetMinMaxFrequency( int minFrequency, int maxFrequency )
    {
        FirstTestFrequency = minFrequency;
        LastTestFrequency = maxFrequency;
    }

    /// <summary>
    /// Returns the test frequency nearest to the given one within the limits, or the start
    /// frequency when no test frequency lies within them.
    /// </summary>
    public int ValidateFrequncy( double frequency )
    {
        var candidates = testFrequencies.Where( n => n >= FirstTestFrequency && n <= LastTestFrequency ).ToList();
        if ( candidates.Count == 0 )
            return GetStartFrequency();

        return candidates.OrderBy( n => Math.Abs( n - frequency ) ).First();
    }

    protected int GetStartFrequency()
    {
        int start = HighFrequencyState == HighFrequencyState.HFZoom ? 12500 : 1000;
        if ( testFrequencies.Contains( start ) || testFrequencies.Count == 0 )
            return start;

        return testFrequencies.First();
    }

    /// <summary>
    /// Keeps the window in step with the frequency the sequence returns to: above 8000 Hz is the
    /// zoomed high range.
    /// </summary>
    protected void SetHighFrequencyState( int frequency )
    {
        if ( frequency > 8000 )
            HighFrequencyState = HighFrequencyState.HFZoom;
        else if ( HighFrequencyState == HighFrequencyState.HFZoom )
            HighFrequencyState = HighFrequencyState.Normal;
    }
}
