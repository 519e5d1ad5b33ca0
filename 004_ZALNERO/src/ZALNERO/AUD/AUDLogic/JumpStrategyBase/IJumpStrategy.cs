namespace ZALNERO.AUD.AUDLogic.JumpStrategyBase
{
    /// <summary>
    /// Decides which test frequency follows the current one on next, previous and store.
    /// </summary>
    public interface IJumpStrategy
    {
        HighFrequencyState HighFrequencyState { get; set; }

        int Reset();
        int GetNextFrequency(double frequency);
        int GetPreviousFrequency(double frequency);
        int GetStoreFrequency(double frequency);
        int ValidateFrequncy(double frequency);
        void SetMinMaxFrequency(int minFrequency, int maxFrequency);
    }
}
