/*
 * Defines the input actions a keyboard listener reports, and its contract: a KeyEvent for
 * subscribers and a settable ExclusiveAction.
 */
using System;

namespace ZALNERO.ABControlPanel.Keyboard
{
    /// <summary>
    /// Inside this namespace, Keys means this enum, which takes precedence over
    /// System.Windows.Forms.Keys even where that namespace is imported.
    /// </summary>
    internal enum Keys
    {
        ToneSwitchChannel1Activated,
        ToneSwitchChannel1Deactivated,
        ToneSwitchChannel2Activated,
        ToneSwitchChannel2Deactivated,
        F1,
        F2,
        F3,
        F4,
        F5,
        DAK_F1,
        DAK_F2,
        DAK_F3,
        DAK_F4,
        Monitor,
        TalkBack,
        TalkForward,
        Store,
        NotHeard,
        ExtendedRange,
        Left,
        Right,
        IncreaseChannel1Intensity,
        DecreaseChannel1Intensity,
        IncreaseChannel2Intensity,
        DecreaseChannel2Intensity,
        IterateChannel1Input,
        IterateChannel2Input,
        IterateChannel1Output,
        IterateChannel2Output,
        IterateChannel1PresentationState,
        IterateChannel2PresentationState,
        IteratePulseState,
        MouseOperation,
        SynchronizeChannels,
        StepSize,
        ChangeToLeft,
        ChangeToRight,
        ChangeToBone,
        Channel2ManRev,
        function,
        deleteSpeechScore,
    }

    internal interface IKeyboardListener
    {
        /// <summary>
        /// Because this file imports only System, KeyEventArgs here resolves to a type in this or
        /// an enclosing namespace, not the Windows Forms class.
        /// </summary>
        Action<KeyEventArgs> ExclusiveAction { get; set; }

        event EventHandler<KeyEventArgs> KeyEvent;
    }
}
