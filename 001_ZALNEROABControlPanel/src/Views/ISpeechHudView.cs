/*
 * Speech HUD contract that exposes its center and store buttons, set-only channel enables, two VU
 * meter levels, scoring state, word count and score, and an Initialize that takes test logic.
 */
using ZALNERO.AUD.AUDHUD;
using ZALNERO.AUD.AUDLogic.TestLogic;

namespace ZALNERO.ABControlPanel.Views
{
    internal interface ISpeechHudView
    {
        CenterButton CenterButton { get; }
        StoreButton StoreButton { get; }
        bool InputOutputChannel1Enabled { set; }
        bool InputOutputChannel2Enabled { set; }
        double VuMeterLeftLevel { set; }
        double VuMeterRightLevel { set; }
        bool ScoringEnabled { set; }
        int WordCount { set; }
        int Score { set; }

        void Initialize(TestLogicBase testLogicBase);
    }
}
