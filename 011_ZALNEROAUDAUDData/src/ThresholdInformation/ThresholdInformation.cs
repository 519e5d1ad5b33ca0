/*
 * Builds a fixed description of one threshold result for consumers of IThresholdInfo: test type,
 * ear, conduction, speech and sub measurement kinds, aided condition, heard status and masking
 * flags. Each constructor takes these values from a different source: MLD data, a speech or tone
 * data set with one of its points, a Weber data set with its point, or explicit enum arguments.
 * All fields are readonly and assigned only during construction, so an instance does not change
 * afterwards. The properties simply return the stored fields.
 */
using ZenveNo.AudiogramSuiteAndModuleInterface;
using ZenveNo.GeneralSuiteAndModuleInterface;

namespace ZALNERO.AUD.AUDData.ThresholdInformation
{
    /// <summary>
    /// A class that implements IThresholdInfo
    /// </summary>
    public class ThresholdInformation : IThresholdInfo
    {
        /// <summary>
        /// These initial values (Undefined, None, Unknown, false) are what callers see for any
        /// field a constructor leaves unassigned, such as the speech measurement type of a tone
        /// result.
        /// </summary>
        private readonly TestType testType = TestType.Undefined;
        private readonly EarSide earSide = EarSide.Undefined;
        private readonly ConductionTypes conductionType = ConductionTypes.None;
        private readonly SpeechMeasurementTypes speechMeasurementType = SpeechMeasurementTypes.Undefined;
        private readonly SubMeasurementTypes subMeasurementType = SubMeasurementTypes.Undefined;
        private readonly THCondidtion isAidedType = THCondidtion.Unknown;
        private readonly bool isMasked;
        private readonly ThresholdStatus thresholdStatus = ThresholdStatus.Undefined;
        private readonly bool isBSAMasked;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="mldData">MLD data</param>
        public ThresholdInformation(MLDData mldData)
        {
            // MLD results are described as binaural air-conduction tests. Status, masking and
            // measurement types keep their defaults.
            testType = TestType.MLD;
            earSide = EarSide.Both;
            conductionType = ConductionTypes.Air;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="td">Speech data</param>
        /// <param name="tp">Speech point</param>
        /// <param name="bMasked">IsMasked</param>
        public ThresholdInformation(SpeechData td, SpeechPoint tp, bool bMasked)
        {
            this.testType = td.TestType;
            this.earSide = td.EarSide;
            this.conductionType = td.Conduction;
            this.speechMeasurementType = td.Measurementtype;

            // Speech data with no measurement type is reported as uniqueMeasurement instead of
            // None. Any other value passes through unchanged.
            if (this.speechMeasurementType == SpeechMeasurementTypes.None)
                this.speechMeasurementType = SpeechMeasurementTypes.uniqueMeasurement;

            this.subMeasurementType = td.SubMeasurementType;
            this.isAidedType = td.THCondition;
            // Status comes from the point and masking from the caller. isBSAMasked is not assigned
            // here, so speech results always report false.
            this.thresholdStatus = tp.Status;
            this.isMasked = bMasked;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="td">Tone data</param>
        /// <param name="tp">Tone point</param>
        /// <param name="bMasked">IsMasked</param>
        public ThresholdInformation(ToneData td, TonePoint tp, bool bMasked) :
            this(td, tp, bMasked, false)
        {
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="td">Tone data</param>
        /// <param name="tp">Tone point</param>
        /// <param name="bMasked">IsMasked</param>
        /// <param name="useBSA"></param>
        public ThresholdInformation(ToneData td, TonePoint tp, bool bMasked, bool useBSA)
        {
            this.testType = td.TestType;
            this.earSide = td.Earside;
            this.conductionType = td.Conduction;

            // Bone conduction turns BSA handling off, so for a bone point isMasked equals bMasked
            // and isBSAMasked is false.
            if ((this.conductionType == ConductionTypes.Bone) && useBSA)
                useBSA = false;

            this.subMeasurementType = td.SubMeasurementtype;
            this.isAidedType = td.THCondition;
            this.isMasked = bMasked;
            // The status is chosen from the caller's masking flag before the BSA step below may
            // invert isMasked. An inverted instance therefore reports the status that belongs to
            // the other masking state.
            this.thresholdStatus = isMasked ? tp.MaskedThresholdStatus : tp.UmaskedThresholdStatus;

            if (useBSA)
            {
                // Both alternatives require a masked threshold, so the inversion happens whenever
                // the point has one, whatever its unmasked state. Example: with bMasked false,
                // useBSA true, air conduction and a masked threshold present, isMasked becomes
                // true while HeardStatus holds the unmasked status.
                if ((tp.HasMaskedThreshold && tp.HasUnmaskedThreshold) ||
                    (tp.HasMaskedThreshold && !tp.HasUnmaskedThreshold))
                {
                    isMasked = !isMasked;
                }
            }
            // This is true only when BSA is still enabled and the unmasked intensity exactly
            // equals the masked threshold intensity. The comparison uses no tolerance.
            this.isBSAMasked = ((tp.UnmaskedIntensity == tp.MaskedThersholdIntensity) && useBSA);
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="weberData">Weber data</param>
        /// <param name="weberPoint">WeberPoint</param>
        public ThresholdInformation(WeberData weberData, WeberPoint weberPoint)
        {
            this.testType = weberData.TestType;
            // The ear side depends on the kind of difference. Every left-minus-right and
            // right-minus-left variant maps to Right, LeftRight_Minus_Center maps to Left, and any
            // other status leaves the side Undefined.
            switch (weberPoint.Status)
            {
                case ThresholdStatus.Left_Minus_Right:
                    this.earSide = EarSide.Right;
                    break;

                case ThresholdStatus.Left_Minus_Right_Negated:
                    this.earSide = EarSide.Right;
                    this.thresholdStatus = ThresholdStatus.Left_Minus_Right_Negated;
                    break;

                case ThresholdStatus.Right_Minus_Left:
                    this.earSide = EarSide.Right;
                    break;

                case ThresholdStatus.Right_Minus_Left_Negated:
                    this.earSide = EarSide.Right;
                    break;

                case ThresholdStatus.LeftRight_Minus_Center:
                    this.earSide = EarSide.Left;
                    break;
            }
            // This runs after the switch for every case, so the stored status is always the
            // point's own status.
            this.thresholdStatus = weberPoint.Status;
            // Weber results are always recorded as bone conduction, whatever the data set holds.
            this.conductionType = ConductionTypes.Bone;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="subMeasurementType"></param>
        /// <param name="earSide"></param>
        /// <param name="testType"></param>
        public ThresholdInformation(SubMeasurementTypes subMeasurementType, EarSide earSide, TestType testType)
        {
            // This shortcut describes a heard air-conduction result. Masking stays false, the
            // aided condition stays Unknown and the speech measurement type stays Undefined.
            this.testType = testType;
            this.earSide = earSide;
            this.subMeasurementType = subMeasurementType;
            this.conductionType = ConductionTypes.Air;
            this.thresholdStatus = ThresholdStatus.Heard;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="subMeasurementType"></param>
        /// <param name="earSide"></param>
        /// <param name="testType"></param>
        /// <param name="conductionType"></param>
        public ThresholdInformation(SubMeasurementTypes subMeasurementType, EarSide earSide, TestType testType, ConductionTypes conductionType)
        {
            // This is the same shortcut with a caller-chosen conduction type. Status is still
            // forced to Heard.
            this.testType = testType;
            this.earSide = earSide;
            this.subMeasurementType = subMeasurementType;
            this.conductionType = conductionType;
            this.thresholdStatus = ThresholdStatus.Heard;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="subMeasurementType"></param>
        /// <param name="earSide"></param>
        /// <param name="testType"></param>
        /// <param name="conductionType"></param>
        /// <param name="thresholdStatus"></param>
        /// <param name="bMasked"></param>
        public ThresholdInformation(SubMeasurementTypes subMeasurementType, EarSide earSide, TestType testType, ConductionTypes conductionType, ThresholdStatus thresholdStatus, bool bMasked)
        {
            // This is the only constructor in which the caller sets status and masking directly.
            // The aided condition and speech measurement type keep their defaults, and isBSAMasked
            // stays false.
            this.testType = testType;
            this.earSide = earSide;
            this.subMeasurementType = subMeasurementType;
            this.conductionType = conductionType;
            this.thresholdStatus = thresholdStatus;
            this.isMasked = bMasked;

        }


        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="speechMeasurementType"></param>
        /// <param name="subMeasurementType"></param>
        /// <param name="earSide"></param>
        /// <param name="testType"></param>
        public ThresholdInformation(SpeechMeasurementTypes speechMeasurementType, SubMeasurementTypes subMeasurementType, EarSide earSide, TestType testType)
        {
            // This speech variant also forces air conduction and Heard status. Masking stays
            // false, unlike the SpeechData constructor, which takes it from the caller.
            this.testType = testType;
            this.earSide = earSide;
            this.speechMeasurementType = speechMeasurementType;
            this.subMeasurementType = subMeasurementType;
            this.conductionType = ConductionTypes.Air;
            this.thresholdStatus = ThresholdStatus.Heard;
        }

        #region IThresholdInfo Members

        /// <summary>
        /// Gets the test type
        /// </summary>
        public TestType TestType
        {
            get { return testType; }
        }

        /// <summary>
        /// Gets the Earside
        /// </summary>
        public EarSide EarSide
        {
            get { return earSide; }
        }


        /// <summary>
        /// Gets the conduction type
        /// </summary>
        public ConductionTypes Conduction
        {
            get { return conductionType; }
        }


        /// <summary>
        /// Gets the speech measurement type
        /// </summary>
        public SpeechMeasurementTypes SpeechMeasurementType
        {
            get { return speechMeasurementType; }
        }


        /// <summary>
        /// Gets the submeasurement type
        /// </summary>
        public SubMeasurementTypes SubMeasurementType
        {
            get { return subMeasurementType; }
        }


        /// <summary>
        /// Gets the IsAided type
        /// </summary>
        public THCondidtion IsAided
        {
            get { return isAidedType; }
        }


        /// <summary>
        /// Gets the heard status
        /// </summary>
        public ThresholdStatus HeardStatus
        {
            get { return thresholdStatus; }
        }


        /// <summary>
        /// Checks if is masked or not
        /// </summary>
        public bool IsMasked
        {
            // For tone results built with BSA enabled, this can be the inverse of the bMasked
            // argument, as the tone constructor shows.
            get { return isMasked; }
        }


        /// <summary>
        /// Check if is Binaural Speech masked or unmasked
        /// </summary>
        public bool IsBSAMasked
        {
            get { return isBSAMasked; }
        }

        #endregion
    }
}
