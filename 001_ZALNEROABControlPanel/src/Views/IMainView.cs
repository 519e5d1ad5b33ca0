/*
 * Main window contract with enabled and active flags for the three test buttons, enabled flags for
 * settings and exit, a setter that picks the shown test view, and a click event per button.
 */
using System;

namespace ZALNERO.ABControlPanel.Views
{
    /// <summary>
    /// One value for each test button in IMainView.
    /// </summary>
    internal enum TestView
    {
        Tone,
        Speech,
        Weber
    }

    internal interface IMainView
    {
        bool ToneTestButtonEnabled { set; }
        bool ToneTestButtonActive { set; }

        bool SpeechTestButtonEnabled { set; }
        bool SpeechTestButtonActive { set; }

        bool WeberTestButtonEnabled { set; }
        bool WeberTestButtonActive { set; }

        bool SettingsButtonEnabled { set; }

        bool ExitButtonEnabled { set; }

        TestView TestView { set; }

        event EventHandler ToneTestButtonClicked;
        event EventHandler SpeechTestButtonClicked;
        event EventHandler WeberTestButtonClicked;
        event EventHandler SettingsButtonClicked;
        event EventHandler ExitButtonClicked;
    }
}
