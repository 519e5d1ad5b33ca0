/*
 * Tone HUD contract that exposes center and store buttons, a set-only frequency and two flags, and
 * an Initialize that takes test logic.
 */
using ZALNERO.AUD.AUDHUD;
using ZALNERO.AUD.AUDLogic.TestLogic;

namespace ZALNERO.ABControlPanel.Views
{
    internal interface IToneHudView
    {
        CenterButton CenterButton { get; }
        StoreButton StoreButton { get; }

        int Frequency { set; }
        bool ReverseArrows { set; }
        bool IgnoreMouseOverToneSwitch { set; }

        void Initialize(TestLogicBase testLogicBase);
    }
}
