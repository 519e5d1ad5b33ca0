/*
 * Keeps a view's store-type selection and ToneLogic's ToneStoreType in step in both directions.
 * Logic changes reach the view through a handler attached in the constructor, which stays attached
 * whether or not the controller is active. User changes from the view are written back to the
 * logic only between Activate and Deactivate.
 */
namespace ZALNERO.ABControlPanel.Controllers.Tone
{
    using AUD.AUDLogic.TestLogic;
    using Views;

    internal class ToneStoreTypeController : IController
    {
        private readonly ToneLogic toneLogic;
        private readonly IToneStoreTypeView toneStoreTypeView;
        /// <summary>
        /// Makes repeated Activate calls attach the view handler only once, and lets Deactivate
        /// skip detaching when nothing was attached.
        /// </summary>
        private bool active;

        public ToneStoreTypeController(ToneLogic toneLogic, IToneStoreTypeView toneStoreTypeView)
        {
            this.toneLogic = toneLogic;
            this.toneStoreTypeView = toneStoreTypeView;

            toneLogic.ToneStoreTypeChangedEvent += ToneLogic_ToneStoreTypeChangedEvent;

            active = false;
        }

        #region IController Members

        public void Activate()
        {
            // Runs on every Activate, even when already active, so the view shows the logic's
            // current value before user changes are listened to.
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

        #endregion

        private void ToneLogic_ToneStoreTypeChangedEvent(ToneStoreType type)
        {
            toneStoreTypeView.StoreType = type;
        }

        private void SetupView()
        {
            toneStoreTypeView.StoreType = toneLogic.ToneStoreType;
        }

        private void SubscribeToEvents()
        {
            toneStoreTypeView.StoreTypeChanged += SetToneStoreType;
        }

        private void UnsubscribeToEvents()
        {
            toneStoreTypeView.StoreTypeChanged -= SetToneStoreType;
        }

        private void SetToneStoreType(object sender, ToneStoreTypeChangedEventArgs e)
        {
            toneLogic.ToneStoreType = e.StoreType;
        }
    }
}
