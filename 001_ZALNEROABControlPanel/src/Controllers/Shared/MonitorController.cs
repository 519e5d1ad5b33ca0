/*
 * Ties the monitor part of the panel to MonitorLogic: two monitor channels that can be switched on
 * and off, and a monitor level that is also kept in stored settings. Activate first loads the
 * stored level into the logic, then copies each channel's availability and on/off state, together
 * with the level, onto the view. If not already active, it then attaches handlers. View clicks and
 * the Monitor key change the logic; the logic's change events update the view, and level changes
 * are also written back to storage. Deactivate detaches the same handlers.
 */
using System;
using ZALNERO.ABControlPanel.Configuration;
using ZALNERO.ABControlPanel.Keyboard;
using ZALNERO.ABControlPanel.Views;
using ZALNERO.AUD.AUDLogic.CommonLogic;

namespace ZALNERO.ABControlPanel.Controllers.Shared
{
    internal class MonitorController : IController
    {
        private readonly IKeyboardListener keyboardListener;
        private readonly IMonitorLevels monitorLevels;
        private readonly MonitorLogic monitorLogic;
        private readonly IMonitorView monitorView;
        /// <summary>
        /// True while handlers are attached. It prevents a second subscription, which would run
        /// each toggle twice per click and so leave the channel unchanged.
        /// </summary>
        private bool active;

        public MonitorController(MonitorLogic monitorLogic, IMonitorView monitorView, IKeyboardListener keyboardListener, IMonitorLevels monitorLevels)
        {
            this.monitorLogic = monitorLogic;
            this.monitorView = monitorView;
            this.keyboardListener = keyboardListener;
            this.monitorLevels = monitorLevels;

            active = false;
        }

        public void Activate()
        {
            // The stored level goes into the logic before SetupView reads it back for the view. On
            // the first activation this happens before UpdateSavedMonitorLevel is attached, so the
            // load is not written straight back.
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
            monitorLogic.MonitorLevel = monitorLevels.MonitorLevel;
        }

        private void SetupView()
        {
            // On the view, Enabled reflects whether the logic reports the channel as available,
            // and Active reflects whether it is switched on.
            monitorView.MonitorChannel1Enabled = monitorLogic.IsAvailebelChannel1;
            monitorView.MonitorChannel1Active = monitorLogic.Channel1Enabled;
            monitorView.MonitorChannel2Enabled = monitorLogic.IsAvailebelChannel2;
            monitorView.MonitorChannel2Active = monitorLogic.Channel2Enabled;

            // The view's level range is fixed at 0 to 100 here rather than taken from the logic.
            monitorView.MonitorMinLevel = 0;
            monitorView.MonitorMaxLevel = 100;
            monitorView.MonitorLevel = monitorLogic.MonitorLevel;
        }

        private void SubscribeToEvents()
        {
            keyboardListener.KeyEvent += KeyboardListenerOnKeyEvent;

            monitorView.MonitorChannel1Clicked += ToggleChannel1Enabled;
            monitorView.MonitorChannel2Clicked += ToggleChannel2Enabled;
            monitorView.MonitorLevelChanged += SetMonitorLevel;

            monitorLogic.MonitorChannel1AvailebelChanged += UpdateViewChannel1Enabled;
            monitorLogic.MonitorChannel1EnabledChanged += UpdateViewChannel1Active;
            monitorLogic.MonitorChannel2AvailebelChanged += UpdateViewChannel2Enabled;
            monitorLogic.MonitorChannel2EnabledChanged += UpdateViewChannel2Active;
            monitorLogic.MonitorLevelChanged += UpdateViewMonitorLevel;
            // Both the view and the stored settings follow every level change the logic reports,
            // whatever caused it.
            monitorLogic.MonitorLevelChanged += UpdateSavedMonitorLevel;
        }

        private void UnsubscribeToEvents()
        {
            keyboardListener.KeyEvent -= KeyboardListenerOnKeyEvent;

            monitorView.MonitorChannel1Clicked -= ToggleChannel1Enabled;
            monitorView.MonitorChannel2Clicked -= ToggleChannel2Enabled;
            monitorView.MonitorLevelChanged -= SetMonitorLevel;

            monitorLogic.MonitorChannel1AvailebelChanged -= UpdateViewChannel1Enabled;
            monitorLogic.MonitorChannel1EnabledChanged -= UpdateViewChannel1Active;
            monitorLogic.MonitorChannel2AvailebelChanged -= UpdateViewChannel2Enabled;
            monitorLogic.MonitorChannel2EnabledChanged -= UpdateViewChannel2Active;
            monitorLogic.MonitorLevelChanged -= UpdateViewMonitorLevel;
            monitorLogic.MonitorLevelChanged -= UpdateSavedMonitorLevel;
        }

        private void KeyboardListenerOnKeyEvent(object sender, KeyEventArgs keyEventArgs)
        {
            switch (keyEventArgs.Key)
            {
                // Keys other than Monitor are ignored here.
                case Keys.Monitor:
                    CycleEnabledMonitors();
                    break;
            }
        }

        /// <summary>
        /// Each Monitor press moves through four states: both off, then channel 1 only, then
        /// channel 2 only, then both on, then both off again. The four conditions cover every
        /// combination of the two flags and are chained with else, so exactly one branch runs per
        /// press. For example, with only channel 2 on, the third branch runs, and the next press
        /// finds both on and turns both off.
        /// </summary>
        private void CycleEnabledMonitors()
        {
            if (!monitorLogic.Channel1Enabled && !monitorLogic.Channel2Enabled)
            {
                // Turn on channel 1
                monitorLogic.Channel1Enabled = true;
            }
            else if (monitorLogic.Channel1Enabled && !monitorLogic.Channel2Enabled)
            {
                // Turn on channel 2, off channel 1
                monitorLogic.Channel1Enabled = false;
                monitorLogic.Channel2Enabled = true;
            }
            else if (!monitorLogic.Channel1Enabled && monitorLogic.Channel2Enabled)
            {
                // Turn on channel 1, keep channel 2 on
                monitorLogic.Channel1Enabled = true;
                monitorLogic.Channel2Enabled = true;
            }
            else if (monitorLogic.Channel1Enabled && monitorLogic.Channel2Enabled)
            {
                // Turn off channel 1 and 2
                monitorLogic.Channel1Enabled = false;
                monitorLogic.Channel2Enabled = false;
            }
        }

        /// <summary>
        /// Persists the level so the next Activate restores it through SetupLogic.
        /// </summary>
        private void UpdateSavedMonitorLevel(int level)
        {
            monitorLevels.MonitorLevel = level;
        }

        private void UpdateViewMonitorLevel(int level)
        {
            monitorView.MonitorLevel = level;
        }

        private void UpdateViewChannel1Active(bool activated)
        {
            monitorView.MonitorChannel1Active = activated;
        }

        private void UpdateViewChannel1Enabled(bool enabled)
        {
            monitorView.MonitorChannel1Enabled = enabled;
        }

        private void UpdateViewChannel2Active(bool activated)
        {
            monitorView.MonitorChannel2Active = activated;
        }

        private void UpdateViewChannel2Enabled(bool enabled)
        {
            monitorView.MonitorChannel2Enabled = enabled;
        }

        /// <summary>
        /// Takes the level from the TalkBackLevelChangedEventArgs delivered by the view's
        /// MonitorLevelChanged event; the view and storage then follow the logic's
        /// MonitorLevelChanged.
        /// </summary>
        private void SetMonitorLevel(object sender, TalkBackLevelChangedEventArgs levelChangedEventArgs)
        {
            monitorLogic.MonitorLevel = levelChangedEventArgs.Level;
        }

        /// <summary>
        /// Flips the channel in the logic only; the view follows through the logic's
        /// enabled-changed event.
        /// </summary>
        private void ToggleChannel2Enabled(object sender, EventArgs eventArgs)
        {
            monitorLogic.Channel2Enabled = !monitorLogic.Channel2Enabled;
        }

        private void ToggleChannel1Enabled(object sender, EventArgs eventArgs)
        {
            monitorLogic.Channel1Enabled = !monitorLogic.Channel1Enabled;
        }
    }
}
