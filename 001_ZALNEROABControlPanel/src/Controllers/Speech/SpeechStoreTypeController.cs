namespace ZALNERO.ABControlPanel.Controllers.Speech
{
    using ZALNERO.AUD.AUDLogic.TestLogic;
    using ZALNERO.ABControlPanel.Extensions;
    using ZALNERO.ABControlPanel.Views;

    /// <summary>
    /// The speech store type controller.
    /// </summary>
    internal class SpeechStoreTypeController : IController
    {
        #region Fields

        /// <summary>
        /// The speech logic.
        /// </summary>
        private readonly SpeechLogic speechLogic;

        /// <summary>
        /// The speech store type view.
        /// </summary>
        private readonly ISpeechStoreTypeView speechStoreTypeView;

        /// <summary>
        /// The active flag.
        /// </summary>
        private bool active;

        #endregion

        #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="SpeechStoreTypeController"/> class.
        /// </summary>
        /// <param name="speechLogic">The speech logic</param>
        /// <param name="speechStoreTypeView">The speech store typer view</param>
        public SpeechStoreTypeController(SpeechLogic speechLogic, ISpeechStoreTypeView speechStoreTypeView)
        {
            this.speechLogic = speechLogic;
            this.speechStoreTypeView = speechStoreTypeView;
            this.active = false;
        }

        #endregion

        #region Public Methods and Operators

        /// <summary>
        /// The activate.
        /// </summary>
        public void Activate()
        {
            // The view is synced before subscribing, so it shows the current store type even if it
            // changed while inactive.
            this.SetupView();
            // Guards against double subscription when Activate is called repeatedly.
            if (!this.active)
            {
                this.SubscribeToEvents();
                this.active = true;
            }
        }

        /// <summary>
        /// The deactivate.
        /// </summary>
        public void Deactivate()
        {
            // Unsubscribes only when subscribed; repeated calls are harmless.
            if (this.active)
            {
                this.UnsubscribeToEvents();
                this.active = false;
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// The setup view.
        /// </summary>
        private void SetupView()
        {
            this.UpdateViewSpeechStoreType(this.speechLogic.SpeechStoreType);
        }

        /// <summary>
        /// The subscribe to events.
        /// </summary>
        private void SubscribeToEvents()
        {
            // View-to-logic and logic-to-view handlers are both attached. Setting the logic from
            // the view may raise SpeechStoreTypeChanged, which writes the same value back to the
            // view.
            this.speechStoreTypeView.StoreTypeChanged += this.SetSpeechStoreType;
            this.speechLogic.SpeechStoreTypeChanged += this.UpdateViewSpeechStoreType;
        }

        /// <summary>
        /// The update view speech store type.
        /// </summary>
        /// <param name="speechStoreType">
        /// The speech store type.
        /// </param>
        private void UpdateViewSpeechStoreType(ProtocolExtensions.SpeechStoreType speechStoreType)
        {
            this.speechStoreTypeView.StoreType = speechStoreType;
        }

        /// <summary>
        /// The unsubscribe to events.
        /// </summary>
        private void UnsubscribeToEvents()
        {
            this.speechStoreTypeView.StoreTypeChanged -= this.SetSpeechStoreType;
            this.speechLogic.SpeechStoreTypeChanged -= this.UpdateViewSpeechStoreType;
        }

        /// <summary>
        /// The set speech store type.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="speechStoreTypeChangedEventArgs">
        /// The speech store type changed event args.
        /// </param>
        private void SetSpeechStoreType(object sender, SpeechStoreTypeChangedEventArgs speechStoreTypeChangedEventArgs)
        {
            this.speechLogic.SpeechStoreType = speechStoreTypeChangedEventArgs.StoreType;
        }

        #endregion
    }
}
