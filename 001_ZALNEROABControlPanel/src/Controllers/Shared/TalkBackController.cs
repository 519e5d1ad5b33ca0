/*
 * Ties the talkback control to TalkBackLogic: an on/off switch toggled from the view, the TalkBack
 * key or F1, plus a level kept in stored settings. Activate loads the stored level into the logic
 * and shows the current state on the view. If not already active, it also attaches handlers, after
 * which the logic's change events update the view and store the level. Deactivate detaches them.
 */
using System;
using ZALNERO.ABControlPanel.Configuration;
using ZALNERO.ABControlPanel.Keyboard;
using ZALNERO.ABControlPanel.Views;
using ZALNERO.AUD.AUDLogic.CommonLogic;

namespace ZALNERO.ABControlPanel.Controllers.Shared
{
    internal class TalkBackController : IController
    {
        private readonly IKeyboardListener keyboardListener;
        private readonly ITalkBackLevels talkBackLevels;
        private readonly TalkBackLogic talkBackLogic;
        private readonly ITalkBackView talkBackView;
        /// <summary>
        /// True while handlers are attached, so a repeated Activate does not subscribe twice and
        /// make each toggle cancel itself.
        /// </summary>
        private bool active;

        public TalkBackController(TalkBackLogic talkBackLogic, ITalkBackView talkBackView, IKeyboardListener keyboardListener, ITalkBackLevels talkBackLevels)
        {
            this.talkBackLogic = talkBackLogic;
            this.talkBackView = talkBackView;
            this.keyboardListener = keyboardListener;
            this.talkBackLevels = talkBackLevels;
            active = false;
        }

        public void Activate()
        {
            // Loading the level before SetupView lets the view show the restored value; the first
            // time, it also happens before UpdateStoredTalkBackLevel is attached.
            SetupLogic();
            SetupView();

            if (!active)
            {
                SubscribeToEvents();

                active = true;
            }
        }

        public void Deactivate()
        {
            if (active)
            {
                UnsubscribeToEvents();

                active = false;
            }
        }

        private void SetupLogic()
        {
            talkBackLogic.TalkBackLevel = talkBackLevels.TalkBackLevel;
        }

        private void SetupView()
        {
            // The control is always shown as available, and the level range is fixed at 0 to 120.
            talkBackView.TalkbackEnabled = true;
            talkBackView.TalkbackMinLevel = 0;
            talkBackView.TalkbackMaxLevel = 120;

            talkBackView.TalkbackActive = talkBackLogic.Enabled;
            // The cast truncates toward zero, so 42.7 is shown as 42, while the logic and storage
            // keep the exact value.
            talkBackView.TalkbackLevel = (int) talkBackLogic.TalkBackLevel;
        }

        private void SubscribeToEvents()
        {
            keyboardListener.KeyEvent += KeyboardListenerOnKeyEvent;

            talkBackView.TalkbackClicked += ToggleTalkBackEnabled;
            talkBackView.TalkbackLevelChanged += SetTalkBackLevel;
            
            talkBackLogic.TalkBackEnagledChanged += UpdateViewTalkBackActive;
            talkBackLogic.TalkBackLevelChanged += UpdateViewTalkBackLevel;
            talkBackLogic.TalkBackLevelChanged += UpdateStoredTalkBackLevel;
        }

        private void UnsubscribeToEvents()
        {
            keyboardListener.KeyEvent -= KeyboardListenerOnKeyEvent;

            talkBackView.TalkbackClicked -= ToggleTalkBackEnabled;
            talkBackView.TalkbackLevelChanged -= SetTalkBackLevel;

            talkBackLogic.TalkBackEnagledChanged -= UpdateViewTalkBackActive;
            talkBackLogic.TalkBackLevelChanged -= UpdateViewTalkBackLevel;
            talkBackLogic.TalkBackLevelChanged -= UpdateStoredTalkBackLevel;
        }

        private void KeyboardListenerOnKeyEvent(object sender, KeyEventArgs keyEventArgs)
        {
            switch (keyEventArgs.Key)
            {
                // F1 and TalkBack do the same thing; any other key is ignored.
                case Keys.F1:
                case Keys.TalkBack:
                    talkBackLogic.Enabled = !talkBackLogic.Enabled;
                    break;
            }
        }

        /// <summary>
        /// Stores the unrounded level so the next Activate restores it through SetupLogic.
        /// </summary>
        private void UpdateStoredTalkBackLevel(double level)
        {
            talkBackLevels.TalkBackLevel = level;
        }

        private void UpdateViewTalkBackLevel(double level)
        {
            talkBackView.TalkbackLevel = (int) level;
        }

        private void UpdateViewTalkBackActive(bool activated)
        {
            talkBackView.TalkbackActive = activated;
        }

        /// <summary>
        /// Sets the level on the logic; the view and storage follow through TalkBackLevelChanged.
        /// </summary>
        private void SetTalkBackLevel(object sender, TalkBackLevelChangedEventArgs talkBackLevelChangedEventArgs)
        {
            talkBackLogic.TalkBackLevel = talkBackLevelChangedEventArgs.Level;
        }

        private void ToggleTalkBackEnabled(object sender, EventArgs eventArgs)
        {
            talkBackLogic.Enabled = !talkBackLogic.Enabled;
        }
    }
}
