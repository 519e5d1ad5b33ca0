/*
 * View contract initialized with SpeechLogic, with Show and Hide calls.
 */
using ZALNERO.AUD.AUDLogic.TestLogic;

namespace ZALNERO.ABControlPanel.Views
{
    internal interface IWavefilePresentationView
    {
        void Initialize(SpeechLogic speechLogic);

        void Show();
        void Hide();
    }
}
