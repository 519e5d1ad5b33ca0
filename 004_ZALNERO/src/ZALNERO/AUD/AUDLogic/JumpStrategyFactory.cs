using System.Collections.Generic;
using ZALNERO.AUD.AUDLogic.JumpStrategyBase;
using ZALNERO.AUD.SettingsData;

namespace ZALNERO.AUD.AUDLogic
{
    /// <summary>
    /// Builds the jump strategy the protocol names over the given test frequencies.
    /// </summary>
    public static class JumpStrategyFactory
    {
        public static IJumpStrategy CreateJumpStrategy(JumpStrategy jumpStrategy, IEnumerable<int> testFrequencies)
        {
            switch (jumpStrategy)
            {
                case JumpStrategy.Directional:
                    return new DirectionalFrequencyStrategy(new List<int>(testFrequencies).ToArray());
                default:
                    return new LinearFrequencyStrategy(testFrequencies);
            }
        }
    }
}
