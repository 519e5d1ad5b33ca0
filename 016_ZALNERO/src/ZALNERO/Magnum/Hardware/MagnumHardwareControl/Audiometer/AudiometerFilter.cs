/*
 * Applies the audiometer filter flags to one channel. If the Measurement flag is set, the codec
 * gets the filters for the current transducer; otherwise it gets the filters for
 * TransducerType.None. The Limiter, HLS and MHA flags each add a filter to a collection. That
 * collection is attached to this channel's output buffer, or null is attached if no flag adds
 * anything. Reconfiguration happens only when Filter changes, so a new TransducerType or new
 * hearing-loss levels are applied on the next Filter change.
 */
using CodecFilterLoading;
using ZenveNo.FilterTools;
using ZenveNo.GeneralHardware.Audiometer.Calibration;
using ZenveNo.HardwareControl.Audiometer;
using ZALNERO.Magnum.Hardware.MagnumHardwareControl.Hardware;

namespace ZALNERO.Magnum.Hardware.MagnumHardwareControl.Audiometer
{
    class AudiometerFilter : ZenveNo.HardwareControl.Audiometer.IFilter
    {
        FilterType filter;
        readonly CodecFilterSetup filterSetup;
        readonly CodecFilterRegistry creator;
        TransducerType transducerType;
        readonly int index;
        /// <summary>
        /// The same HLSFilter instance is used for every configuration. Levels set earlier
        /// therefore carry over to later configurations.
        /// </summary>
        readonly HLSFilter hsl;
        readonly BufferedSignalSource outputController;

        public AudiometerFilter(HardwareControl hardware, int index)
        {
            this.index = index;
            filterSetup = hardware.GetCodecFilterSetup();
            creator = new CodecFilterRegistry();
            // Selects the output buffer at this channel's index from the controller's buffer list.
            outputController = hardware.SignalBufferController.GetBuffers()[index];
            hsl = new HLSFilter();
        }

        #region Implementation IFilter

        FilterType ZenveNo.HardwareControl.Audiometer.IFilter.Filter
        {
            get
            {
                return filter;
            }
            set
            {
                if (filter != value)
                {
                    filter = value;
                    // Sets up the codec and the output buffer, both from the new flag value.
                    ConfigureCodec();
                    ConfigureOutputBuffer();
                }
            }
        }

        public TransducerType TransducerType
        {
            get
            {
                return transducerType;
            }
            set
            {
                // Stores the value without reconfiguring anything.
                transducerType = value;
            }
        }

        public Coupler Coupler { get; set; }

        /// <summary>
        /// This index parameter shadows the channel index field and is passed unchanged to the
        /// HLSFilter.
        /// </summary>
        public void SetHearingLossLevel(int index, double level)
        {
            hsl.SetHearingLossLevel(index, level);
        }

        public void Apply()
        {

        }

        #endregion

        void ConfigureCodec()
        {
            ICodecFilter[] filters;
            // Checks the flag with a mask, so it still matches when other flags are set too.
            if ((filter & FilterType.Measurement) == FilterType.Measurement)
            {
                filters = creator.GetFilters(transducerType);
            }
            else
            {
                filters = creator.GetFilters(TransducerType.None);
            }
            filterSetup.SetFilters(index, filters, false);

        }

        void ConfigureOutputBuffer()
        {
            var collection = new CollectionFilter();

            if ((filter & FilterType.Limiter) == FilterType.Limiter)
            {
                collection.AddFilter(creator.GetEquivalentFreeFieldFilter(transducerType));
            }

            if ((filter & FilterType.HLS) == FilterType.HLS)
            {
                collection.AddFilter(hsl);
            }

            // Adds the MHA filter if the flags share any bit with MHAFilter.AcseptedTypes.
            if (((int)filter & MHAFilter.AcseptedTypes) != 0)
            {
                collection.AddFilter(new MHAFilter(filter));
            }

            // With no active flags, the output buffer gets null instead of an empty collection.
            outputController.Filter = collection.Count > 0 ? collection : null;
        }
    }
}
