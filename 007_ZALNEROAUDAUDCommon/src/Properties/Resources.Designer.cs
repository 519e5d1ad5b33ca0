namespace ZALNERO.AUD.AUDCommon.Properties
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0"), System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public class Resources
    {
        private static System.Resources.ResourceManager resourceMan;
        private static System.Globalization.CultureInfo resourceCulture;

        [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources()
        {
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public static System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (object.ReferenceEquals(resourceMan, null))
                {
                    System.Resources.ResourceManager temp = new System.Resources.ResourceManager("ZALNERO.AUD.AUDCommon.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public static System.Globalization.CultureInfo Culture
        {
            get
            {
                return resourceCulture;
            }
            set
            {
                resourceCulture = value;
            }
        }

        public static string ArgumentExceptionMessage
        {
            get
            {
                return ResourceManager.GetString("ArgumentExceptionMessage", resourceCulture);
            }
        }

        public static System.Drawing.Bitmap _20db_33x33
        {
            get
            {
                object obj = ResourceManager.GetObject("_20db_33x33", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        public static System.Drawing.Bitmap _20db_chk_33x33
        {
            get
            {
                object obj = ResourceManager.GetObject("_20db_chk_33x33", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        public static System.Drawing.Bitmap bekesy_green_24x24
        {
            get
            {
                object obj = ResourceManager.GetObject("bekesy_green_24x24", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        public static System.Drawing.Bitmap bekesy_orange_24x24
        {
            get
            {
                object obj = ResourceManager.GetObject("bekesy_orange_24x24", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        public static string CommandCatagories_AmPulsType
        {
            get
            {
                return ResourceManager.GetString("CommandCatagories_AmPulsType", resourceCulture);
            }
        }

        public static string CommandCatagories_Control
        {
            get
            {
                return ResourceManager.GetString("CommandCatagories_Control", resourceCulture);
            }
        }

        public static string CommandCatagories_Frequency
        {
            get
            {
                return ResourceManager.GetString("CommandCatagories_Frequency", resourceCulture);
            }
        }

        public static string CommandCatagories_HighFrequency
        {
            get
            {
                return ResourceManager.GetString("CommandCatagories_HighFrequency", resourceCulture);
            }
        }

        public static string CommandCatagories_HighFrequiency
        {
            get
            {
                return ResourceManager.GetString("CommandCatagories_HighFrequiency", resourceCulture);
            }
        }

        public static string CommandCatagories_HlsDampning
        {
            get
            {
                return ResourceManager.GetString("CommandCatagories_HlsDampning", resourceCulture);
            }
        }

        public static string CommandCatagories_InputCh1
        {
            get
            {
                return ResourceManager.GetString("CommandCatagories_InputCh1", resourceCulture);
            }
        }

        public static string CommandCatagories_InputCh2
        {
            get
            {
                return ResourceManager.GetString("CommandCatagories_InputCh2", resourceCulture);
            }
        }

        public static string CommandCatagories_Intencity
        {
            get
            {
                return ResourceManager.GetString("CommandCatagories_Intencity", resourceCulture);
            }
        }

        public static string CommandCatagories_Iterator
        {
            get
            {
                return ResourceManager.GetString("CommandCatagories_Iterator", resourceCulture);
            }
        }

        public static string CommandCatagories_KnasterDampning
        {
            get
            {
                return ResourceManager.GetString("CommandCatagories_KnasterDampning", resourceCulture);
            }
        }

        public static string CommandCatagories_MhaLevel
        {
            get
            {
                return ResourceManager.GetString("CommandCatagories_MhaLevel", resourceCulture);
            }
        }

        public static string CommandCatagories_Misc
        {
            get
            {
                return ResourceManager.GetString("CommandCatagories_Misc", resourceCulture);
            }
        }

        public static string CommandCatagories_OutputCh1
        {
            get
            {
                return ResourceManager.GetString("CommandCatagories_OutputCh1", resourceCulture);
            }
        }

        public static string CommandCatagories_OutputCh2
        {
            get
            {
                return ResourceManager.GetString("CommandCatagories_OutputCh2", resourceCulture);
            }
        }

        public static string CommandCatagories_PresentationStateCh1
        {
            get
            {
                return ResourceManager.GetString("CommandCatagories_PresentationStateCh1", resourceCulture);
            }
        }

        public static string CommandCatagories_PresentationStateCh2
        {
            get
            {
                return ResourceManager.GetString("CommandCatagories_PresentationStateCh2", resourceCulture);
            }
        }

        public static string CommandCatagories_PulsType
        {
            get
            {
                return ResourceManager.GetString("CommandCatagories_PulsType", resourceCulture);
            }
        }

        public static string CommandCatagories_Scoring
        {
            get
            {
                return ResourceManager.GetString("CommandCatagories_Scoring", resourceCulture);
            }
        }

        public static string CommandCatagories_SpeechMeasurmentType
        {
            get
            {
                return ResourceManager.GetString("CommandCatagories_SpeechMeasurmentType", resourceCulture);
            }
        }

        public static string CommandCatagories_StepSize
        {
            get
            {
                return ResourceManager.GetString("CommandCatagories_StepSize", resourceCulture);
            }
        }

        public static string CommandCatagories_Store
        {
            get
            {
                return ResourceManager.GetString("CommandCatagories_Store", resourceCulture);
            }
        }

        public static string CommandCatagories_TestSelection
        {
            get
            {
                return ResourceManager.GetString("CommandCatagories_TestSelection", resourceCulture);
            }
        }

        public static string CommandCatagories_ToneSwitch
        {
            get
            {
                return ResourceManager.GetString("CommandCatagories_ToneSwitch", resourceCulture);
            }
        }

        public static string CommandCatagories_Unknown
        {
            get
            {
                return ResourceManager.GetString("CommandCatagories_Unknown", resourceCulture);
            }
        }

        public static string CommandCatagories_Wave
        {
            get
            {
                return ResourceManager.GetString("CommandCatagories_Wave", resourceCulture);
            }
        }

        public static string CommandIds_BrowsForWaveFile
        {
            get
            {
                return ResourceManager.GetString("CommandIds_BrowsForWaveFile", resourceCulture);
            }
        }

        public static string CommandIds_DecreaseIntencityChannel1
        {
            get
            {
                return ResourceManager.GetString("CommandIds_DecreaseIntencityChannel1", resourceCulture);
            }
        }

        public static string CommandIds_DecreaseIntencityChannel2
        {
            get
            {
                return ResourceManager.GetString("CommandIds_DecreaseIntencityChannel2", resourceCulture);
            }
        }

        public static string CommandIds_DeleteCurve
        {
            get
            {
                return ResourceManager.GetString("CommandIds_DeleteCurve", resourceCulture);
            }
        }

        public static string CommandIds_DeleteTonePoint
        {
            get
            {
                return ResourceManager.GetString("CommandIds_DeleteTonePoint", resourceCulture);
            }
        }

        public static string CommandIds_DelThreshold
        {
            get
            {
                return ResourceManager.GetString("CommandIds_DelThreshold", resourceCulture);
            }
        }

        public static string CommandIds_ExportAll
        {
            get
            {
                return ResourceManager.GetString("CommandIds_ExportAll", resourceCulture);
            }
        }

        public static string CommandIds_IncreaseIntencityChannel1
        {
            get
            {
                return ResourceManager.GetString("CommandIds_IncreaseIntencityChannel1", resourceCulture);
            }
        }

        public static string CommandIds_IncreaseIntencityChannel2
        {
            get
            {
                return ResourceManager.GetString("CommandIds_IncreaseIntencityChannel2", resourceCulture);
            }
        }

        public static string CommandIds_InputChannel1CD1
        {
            get
            {
                return ResourceManager.GetString("CommandIds_InputChannel1CD1", resourceCulture);
            }
        }

        public static string CommandIds_InputChannel1CD2
        {
            get
            {
                return ResourceManager.GetString("CommandIds_InputChannel1CD2", resourceCulture);
            }
        }

        public static string CommandIds_InputChannel1Mic1
        {
            get
            {
                return ResourceManager.GetString("CommandIds_InputChannel1Mic1", resourceCulture);
            }
        }

        public static string CommandIds_InputChannel1Mic2
        {
            get
            {
                return ResourceManager.GetString("CommandIds_InputChannel1Mic2", resourceCulture);
            }
        }

        public static string CommandIds_InputChannel1Mic3
        {
            get
            {
                return ResourceManager.GetString("CommandIds_InputChannel1Mic3", resourceCulture);
            }
        }

        public static string CommandIds_InputChannel1NB
        {
            get
            {
                return ResourceManager.GetString("CommandIds_InputChannel1NB", resourceCulture);
            }
        }

        public static string CommandIds_InputChannel1SN
        {
            get
            {
                return ResourceManager.GetString("CommandIds_InputChannel1SN", resourceCulture);
            }
        }

        public static string CommandIds_InputChannel1Ten
        {
            get
            {
                return ResourceManager.GetString("CommandIds_InputChannel1Ten", resourceCulture);
            }
        }

        public static string CommandIds_InputChannel1Tone
        {
            get
            {
                return ResourceManager.GetString("CommandIds_InputChannel1Tone", resourceCulture);
            }
        }

        public static string CommandIds_InputChannel1WarbleTone
        {
            get
            {
                return ResourceManager.GetString("CommandIds_InputChannel1WarbleTone", resourceCulture);
            }
        }

        public static string CommandIds_InputChannel1Wavefile
        {
            get
            {
                return ResourceManager.GetString("CommandIds_InputChannel1Wavefile", resourceCulture);
            }
        }

        public static string CommandIds_InputChannel1Wavefile1
        {
            get
            {
                return ResourceManager.GetString("CommandIds_InputChannel1Wavefile1", resourceCulture);
            }
        }

        public static string CommandIds_InputChannel1Wavefile2
        {
            get
            {
                return ResourceManager.GetString("CommandIds_InputChannel1Wavefile2", resourceCulture);
            }
        }

        public static string CommandIds_InputChannel1WN
        {
            get
            {
                return ResourceManager.GetString("CommandIds_InputChannel1WN", resourceCulture);
            }
        }

        public static string CommandIds_InputChannel2CD1
        {
            get
            {
                return ResourceManager.GetString("CommandIds_InputChannel2CD1", resourceCulture);
            }
        }

        public static string CommandIds_InputChannel2CD2
        {
            get
            {
                return ResourceManager.GetString("CommandIds_InputChannel2CD2", resourceCulture);
            }
        }

        public static string CommandIds_InputChannel2KnasterNoise
        {
            get
            {
                return ResourceManager.GetString("CommandIds_InputChannel2KnasterNoise", resourceCulture);
            }
        }

        public static string CommandIds_InputChannel2Mic1
        {
            get
            {
                return ResourceManager.GetString("CommandIds_InputChannel2Mic1", resourceCulture);
            }
        }

        public static string CommandIds_InputChannel2Mic2
        {
            get
            {
                return ResourceManager.GetString("CommandIds_InputChannel2Mic2", resourceCulture);
            }
        }

        public static string CommandIds_InputChannel2Mic3
        {
            get
            {
                return ResourceManager.GetString("CommandIds_InputChannel2Mic3", resourceCulture);
            }
        }

        public static string CommandIds_InputChannel2NB
        {
            get
            {
                return ResourceManager.GetString("CommandIds_InputChannel2NB", resourceCulture);
            }
        }

        public static string CommandIds_InputChannel2Ped
        {
            get
            {
                return ResourceManager.GetString("CommandIds_InputChannel2Ped", resourceCulture);
            }
        }

        public static string CommandIds_InputChannel2SN
        {
            get
            {
                return ResourceManager.GetString("CommandIds_InputChannel2SN", resourceCulture);
            }
        }

        public static string CommandIds_InputChannel2Ten
        {
            get
            {
                return ResourceManager.GetString("CommandIds_InputChannel2Ten", resourceCulture);
            }
        }

        public static string CommandIds_InputChannel2Tone
        {
            get
            {
                return ResourceManager.GetString("CommandIds_InputChannel2Tone", resourceCulture);
            }
        }

        public static string CommandIds_InputChannel2WarbleTone
        {
            get
            {
                return ResourceManager.GetString("CommandIds_InputChannel2WarbleTone", resourceCulture);
            }
        }

        public static string CommandIds_InputChannel2Wavefile
        {
            get
            {
                return ResourceManager.GetString("CommandIds_InputChannel2Wavefile", resourceCulture);
            }
        }

        public static string CommandIds_InputChannel2Wavefile1
        {
            get
            {
                return ResourceManager.GetString("CommandIds_InputChannel2Wavefile1", resourceCulture);
            }
        }

        public static string CommandIds_InputChannel2Wavefile2
        {
            get
            {
                return ResourceManager.GetString("CommandIds_InputChannel2Wavefile2", resourceCulture);
            }
        }

        public static string CommandIds_InputChannel2WN
        {
            get
            {
                return ResourceManager.GetString("CommandIds_InputChannel2WN", resourceCulture);
            }
        }

        public static string CommandIds_IterateInputChannel1
        {
            get
            {
                return ResourceManager.GetString("CommandIds_IterateInputChannel1", resourceCulture);
            }
        }

        public static string CommandIds_IterateInputChannel2
        {
            get
            {
                return ResourceManager.GetString("CommandIds_IterateInputChannel2", resourceCulture);
            }
        }

        public static string CommandIds_IterateMhaLevelChannel1
        {
            get
            {
                return ResourceManager.GetString("CommandIds_IterateMhaLevelChannel1", resourceCulture);
            }
        }

        public static string CommandIds_IterateMhaLevelChannel2
        {
            get
            {
                return ResourceManager.GetString("CommandIds_IterateMhaLevelChannel2", resourceCulture);
            }
        }

        public static string CommandIds_IterateOutputChannel1
        {
            get
            {
                return ResourceManager.GetString("CommandIds_IterateOutputChannel1", resourceCulture);
            }
        }

        public static string CommandIds_IterateOutputChannel2
        {
            get
            {
                return ResourceManager.GetString("CommandIds_IterateOutputChannel2", resourceCulture);
            }
        }

        public static string CommandIds_IteratePresentationsStateChannel1
        {
            get
            {
                return ResourceManager.GetString("CommandIds_IteratePresentationsStateChannel1", resourceCulture);
            }
        }

        public static string CommandIds_IteratePresentationsStateChannel2
        {
            get
            {
                return ResourceManager.GetString("CommandIds_IteratePresentationsStateChannel2", resourceCulture);
            }
        }

        public static string CommandIds_IteratePresentationsStateChannel2ManRevOnly
        {
            get
            {
                return ResourceManager.GetString("CommandIds_IteratePresentationsStateChannel2ManRevOnly", resourceCulture);
            }
        }

        public static string CommandIds_IteratePresentationsStateChannel2MHA
        {
            get
            {
                return ResourceManager.GetString("CommandIds_IteratePresentationsStateChannel2MHA", resourceCulture);
            }
        }

        public static string CommandIds_IteratePulseStateChannel1
        {
            get
            {
                return ResourceManager.GetString("CommandIds_IteratePulseStateChannel1", resourceCulture);
            }
        }

        public static string CommandIds_IterateSpeechMeasurementType
        {
            get
            {
                return ResourceManager.GetString("CommandIds_IterateSpeechMeasurementType", resourceCulture);
            }
        }

        public static string CommandIds_IterateStepSize
        {
            get
            {
                return ResourceManager.GetString("CommandIds_IterateStepSize", resourceCulture);
            }
        }

        public static string CommandIds_KnasterHighPass2Damp12
        {
            get
            {
                return ResourceManager.GetString("CommandIds_KnasterHighPass2Damp12", resourceCulture);
            }
        }

        public static string CommandIds_KnasterHighPass2Damp24
        {
            get
            {
                return ResourceManager.GetString("CommandIds_KnasterHighPass2Damp24", resourceCulture);
            }
        }

        public static string CommandIds_KnasterHighPass2Lin
        {
            get
            {
                return ResourceManager.GetString("CommandIds_KnasterHighPass2Lin", resourceCulture);
            }
        }

        public static string CommandIds_KnasterLowPass2Damp12
        {
            get
            {
                return ResourceManager.GetString("CommandIds_KnasterLowPass2Damp12", resourceCulture);
            }
        }

        public static string CommandIds_KnasterLowPass2Damp24
        {
            get
            {
                return ResourceManager.GetString("CommandIds_KnasterLowPass2Damp24", resourceCulture);
            }
        }

        public static string CommandIds_KnasterLowPass2Lin
        {
            get
            {
                return ResourceManager.GetString("CommandIds_KnasterLowPass2Lin", resourceCulture);
            }
        }

        public static string CommandIds_NextFrequency
        {
            get
            {
                return ResourceManager.GetString("CommandIds_NextFrequency", resourceCulture);
            }
        }

        public static string CommandIds_OpenReportEditor
        {
            get
            {
                return ResourceManager.GetString("CommandIds_OpenReportEditor", resourceCulture);
            }
        }

        public static string CommandIds_OpenTemporaySetup
        {
            get
            {
                return ResourceManager.GetString("CommandIds_OpenTemporaySetup", resourceCulture);
            }
        }

        public static string CommandIds_OutputChannel1BoneLeft
        {
            get
            {
                return ResourceManager.GetString("CommandIds_OutputChannel1BoneLeft", resourceCulture);
            }
        }

        public static string CommandIds_OutputChannel1BoneRight
        {
            get
            {
                return ResourceManager.GetString("CommandIds_OutputChannel1BoneRight", resourceCulture);
            }
        }

        public static string CommandIds_OutputChannel1Both
        {
            get
            {
                return ResourceManager.GetString("CommandIds_OutputChannel1Both", resourceCulture);
            }
        }

        public static string CommandIds_OutputChannel1FF
        {
            get
            {
                return ResourceManager.GetString("CommandIds_OutputChannel1FF", resourceCulture);
            }
        }

        public static string CommandIds_OutputChannel1FF1
        {
            get
            {
                return ResourceManager.GetString("CommandIds_OutputChannel1FF1", resourceCulture);
            }
        }

        public static string CommandIds_OutputChannel1FF2
        {
            get
            {
                return ResourceManager.GetString("CommandIds_OutputChannel1FF2", resourceCulture);
            }
        }

        public static string CommandIds_OutputChannel1HeadSet
        {
            get
            {
                return ResourceManager.GetString("CommandIds_OutputChannel1HeadSet", resourceCulture);
            }
        }

        public static string CommandIds_OutputChannel1HFHeadSet
        {
            get
            {
                return ResourceManager.GetString("CommandIds_OutputChannel1HFHeadSet", resourceCulture);
            }
        }

        public static string CommandIds_OutputChannel1HfHlsLeft
        {
            get
            {
                return ResourceManager.GetString("CommandIds_OutputChannel1HfHlsLeft", resourceCulture);
            }
        }

        public static string CommandIds_OutputChannel1HfHlsRight
        {
            get
            {
                return ResourceManager.GetString("CommandIds_OutputChannel1HfHlsRight", resourceCulture);
            }
        }

        public static string CommandIds_OutputChannel1InsertBoth
        {
            get
            {
                return ResourceManager.GetString("CommandIds_OutputChannel1InsertBoth", resourceCulture);
            }
        }

        public static string CommandIds_OutputChannel1InsertLeft
        {
            get
            {
                return ResourceManager.GetString("CommandIds_OutputChannel1InsertLeft", resourceCulture);
            }
        }

        public static string CommandIds_OutputChannel1InsertRight
        {
            get
            {
                return ResourceManager.GetString("CommandIds_OutputChannel1InsertRight", resourceCulture);
            }
        }

        public static string CommandIds_OutputChannel1Left
        {
            get
            {
                return ResourceManager.GetString("CommandIds_OutputChannel1Left", resourceCulture);
            }
        }

        public static string CommandIds_OutputChannel1Right
        {
            get
            {
                return ResourceManager.GetString("CommandIds_OutputChannel1Right", resourceCulture);
            }
        }

        public static string CommandIds_OutputChannel1SelectLeft
        {
            get
            {
                return ResourceManager.GetString("CommandIds_OutputChannel1SelectLeft", resourceCulture);
            }
        }

        public static string CommandIds_OutputChannel1SelectRight
        {
            get
            {
                return ResourceManager.GetString("CommandIds_OutputChannel1SelectRight", resourceCulture);
            }
        }

        public static string CommandIds_OutputChannel2BoneLeft
        {
            get
            {
                return ResourceManager.GetString("CommandIds_OutputChannel2BoneLeft", resourceCulture);
            }
        }

        public static string CommandIds_OutputChannel2BoneRight
        {
            get
            {
                return ResourceManager.GetString("CommandIds_OutputChannel2BoneRight", resourceCulture);
            }
        }

        public static string CommandIds_OutputChannel2FF1
        {
            get
            {
                return ResourceManager.GetString("CommandIds_OutputChannel2FF1", resourceCulture);
            }
        }

        public static string CommandIds_OutputChannel2FF2
        {
            get
            {
                return ResourceManager.GetString("CommandIds_OutputChannel2FF2", resourceCulture);
            }
        }

        public static string CommandIds_OutputChannel2HfHlsLeft
        {
            get
            {
                return ResourceManager.GetString("CommandIds_OutputChannel2HfHlsLeft", resourceCulture);
            }
        }

        public static string CommandIds_OutputChannel2HfHlsRight
        {
            get
            {
                return ResourceManager.GetString("CommandIds_OutputChannel2HfHlsRight", resourceCulture);
            }
        }

        public static string CommandIds_OutputChannel2InsertLeft
        {
            get
            {
                return ResourceManager.GetString("CommandIds_OutputChannel2InsertLeft", resourceCulture);
            }
        }

        public static string CommandIds_OutputChannel2InsertMask
        {
            get
            {
                return ResourceManager.GetString("CommandIds_OutputChannel2InsertMask", resourceCulture);
            }
        }

        public static string CommandIds_OutputChannel2InsertRight
        {
            get
            {
                return ResourceManager.GetString("CommandIds_OutputChannel2InsertRight", resourceCulture);
            }
        }

        public static string CommandIds_OutputChannel2Left
        {
            get
            {
                return ResourceManager.GetString("CommandIds_OutputChannel2Left", resourceCulture);
            }
        }

        public static string CommandIds_OutputChannel2Off
        {
            get
            {
                return ResourceManager.GetString("CommandIds_OutputChannel2Off", resourceCulture);
            }
        }

        public static string CommandIds_OutputChannel2Right
        {
            get
            {
                return ResourceManager.GetString("CommandIds_OutputChannel2Right", resourceCulture);
            }
        }

        public static string CommandIds_Playwave
        {
            get
            {
                return ResourceManager.GetString("CommandIds_Playwave", resourceCulture);
            }
        }

        public static string CommandIds_PresentationStateChannel1Manual
        {
            get
            {
                return ResourceManager.GetString("CommandIds_PresentationStateChannel1Manual", resourceCulture);
            }
        }

        public static string CommandIds_PresentationStateChannel1Reverse
        {
            get
            {
                return ResourceManager.GetString("CommandIds_PresentationStateChannel1Reverse", resourceCulture);
            }
        }

        public static string CommandIds_PresentationStateChannel2Alternating
        {
            get
            {
                return ResourceManager.GetString("CommandIds_PresentationStateChannel2Alternating", resourceCulture);
            }
        }

        public static string CommandIds_PresentationStateChannel2Manual
        {
            get
            {
                return ResourceManager.GetString("CommandIds_PresentationStateChannel2Manual", resourceCulture);
            }
        }

        public static string CommandIds_PresentationStateChannel2Reverse
        {
            get
            {
                return ResourceManager.GetString("CommandIds_PresentationStateChannel2Reverse", resourceCulture);
            }
        }

        public static string CommandIds_PresentationStateChannel2Simultanus
        {
            get
            {
                return ResourceManager.GetString("CommandIds_PresentationStateChannel2Simultanus", resourceCulture);
            }
        }

        public static string CommandIds_PrevFrequency
        {
            get
            {
                return ResourceManager.GetString("CommandIds_PrevFrequency", resourceCulture);
            }
        }

        public static string CommandIds_Print
        {
            get
            {
                return ResourceManager.GetString("CommandIds_Print", resourceCulture);
            }
        }

        public static string CommandIds_PulseTypeContinuous
        {
            get
            {
                return ResourceManager.GetString("CommandIds_PulseTypeContinuous", resourceCulture);
            }
        }

        public static string CommandIds_PulseTypeMulti
        {
            get
            {
                return ResourceManager.GetString("CommandIds_PulseTypeMulti", resourceCulture);
            }
        }

        public static string CommandIds_PulseTypeSingle
        {
            get
            {
                return ResourceManager.GetString("CommandIds_PulseTypeSingle", resourceCulture);
            }
        }

        public static string CommandIds_Save
        {
            get
            {
                return ResourceManager.GetString("CommandIds_Save", resourceCulture);
            }
        }

        public static string CommandIds_SaveAndExit
        {
            get
            {
                return ResourceManager.GetString("CommandIds_SaveAndExit", resourceCulture);
            }
        }

        public static string CommandIds_Score0
        {
            get
            {
                return ResourceManager.GetString("CommandIds_Score0", resourceCulture);
            }
        }

        public static string CommandIds_Score0Quicksin
        {
            get
            {
                return ResourceManager.GetString("CommandIds_Score0Quicksin", resourceCulture);
            }
        }

        public static string CommandIds_Score0Speech
        {
            get
            {
                return ResourceManager.GetString("CommandIds_Score0Speech", resourceCulture);
            }
        }

        public static string CommandIds_Score1
        {
            get
            {
                return ResourceManager.GetString("CommandIds_Score1", resourceCulture);
            }
        }

        public static string CommandIds_Score1Quicksin
        {
            get
            {
                return ResourceManager.GetString("CommandIds_Score1Quicksin", resourceCulture);
            }
        }

        public static string CommandIds_Score2
        {
            get
            {
                return ResourceManager.GetString("CommandIds_Score2", resourceCulture);
            }
        }

        public static string CommandIds_Score2Quicksin
        {
            get
            {
                return ResourceManager.GetString("CommandIds_Score2Quicksin", resourceCulture);
            }
        }

        public static string CommandIds_Score3
        {
            get
            {
                return ResourceManager.GetString("CommandIds_Score3", resourceCulture);
            }
        }

        public static string CommandIds_Score3Quicksin
        {
            get
            {
                return ResourceManager.GetString("CommandIds_Score3Quicksin", resourceCulture);
            }
        }

        public static string CommandIds_Score3Speech
        {
            get
            {
                return ResourceManager.GetString("CommandIds_Score3Speech", resourceCulture);
            }
        }

        public static string CommandIds_Score4
        {
            get
            {
                return ResourceManager.GetString("CommandIds_Score4", resourceCulture);
            }
        }

        public static string CommandIds_Score5
        {
            get
            {
                return ResourceManager.GetString("CommandIds_Score5", resourceCulture);
            }
        }

        public static string CommandIds_SelectBone
        {
            get
            {
                return ResourceManager.GetString("CommandIds_SelectBone", resourceCulture);
            }
        }

        public static string CommandIds_SelectMhaLevelChannel1Lin
        {
            get
            {
                return ResourceManager.GetString("CommandIds_SelectMhaLevelChannel1Lin", resourceCulture);
            }
        }

        public static string CommandIds_SelectMhaLevelChannel1Minus12
        {
            get
            {
                return ResourceManager.GetString("CommandIds_SelectMhaLevelChannel1Minus12", resourceCulture);
            }
        }

        public static string CommandIds_SelectMhaLevelChannel1Minus18
        {
            get
            {
                return ResourceManager.GetString("CommandIds_SelectMhaLevelChannel1Minus18", resourceCulture);
            }
        }

        public static string CommandIds_SelectMhaLevelChannel1Minus24
        {
            get
            {
                return ResourceManager.GetString("CommandIds_SelectMhaLevelChannel1Minus24", resourceCulture);
            }
        }

        public static string CommandIds_SelectMhaLevelChannel1Minus6
        {
            get
            {
                return ResourceManager.GetString("CommandIds_SelectMhaLevelChannel1Minus6", resourceCulture);
            }
        }

        public static string CommandIds_SelectMhaLevelChannel2Lin
        {
            get
            {
                return ResourceManager.GetString("CommandIds_SelectMhaLevelChannel2Lin", resourceCulture);
            }
        }

        public static string CommandIds_SelectMhaLevelChannel2Minus12
        {
            get
            {
                return ResourceManager.GetString("CommandIds_SelectMhaLevelChannel2Minus12", resourceCulture);
            }
        }

        public static string CommandIds_SelectMhaLevelChannel2Minus18
        {
            get
            {
                return ResourceManager.GetString("CommandIds_SelectMhaLevelChannel2Minus18", resourceCulture);
            }
        }

        public static string CommandIds_SelectMhaLevelChannel2Minus24
        {
            get
            {
                return ResourceManager.GetString("CommandIds_SelectMhaLevelChannel2Minus24", resourceCulture);
            }
        }

        public static string CommandIds_SelectMhaLevelChannel2Minus6
        {
            get
            {
                return ResourceManager.GetString("CommandIds_SelectMhaLevelChannel2Minus6", resourceCulture);
            }
        }

        public static string CommandIds_SelectSpeechMeasurementTypeHL
        {
            get
            {
                return ResourceManager.GetString("CommandIds_SelectSpeechMeasurementTypeHL", resourceCulture);
            }
        }

        public static string CommandIds_SelectSpeechMeasurementTypeMCL
        {
            get
            {
                return ResourceManager.GetString("CommandIds_SelectSpeechMeasurementTypeMCL", resourceCulture);
            }
        }

        public static string CommandIds_SelectSpeechMeasurementTypeSRT
        {
            get
            {
                return ResourceManager.GetString("CommandIds_SelectSpeechMeasurementTypeSRT", resourceCulture);
            }
        }

        public static string CommandIds_SelectSpeechMeasurementTypeSRTMCL
        {
            get
            {
                return ResourceManager.GetString("CommandIds_SelectSpeechMeasurementTypeSRTMCL", resourceCulture);
            }
        }

        public static string CommandIds_SelectSpeechMeasurementTypeSrtucl
        {
            get
            {
                return ResourceManager.GetString("CommandIds_SelectSpeechMeasurementTypeSrtucl", resourceCulture);
            }
        }

        public static string CommandIds_SelectSpeechMeasurementTypeTinitus
        {
            get
            {
                return ResourceManager.GetString("CommandIds_SelectSpeechMeasurementTypeTinitus", resourceCulture);
            }
        }

        public static string CommandIds_SelectSpeechMeasurementTypeUCL
        {
            get
            {
                return ResourceManager.GetString("CommandIds_SelectSpeechMeasurementTypeUCL", resourceCulture);
            }
        }

        public static string CommandIds_SelectSpeechMeasurementTypeWR1
        {
            get
            {
                return ResourceManager.GetString("CommandIds_SelectSpeechMeasurementTypeWR1", resourceCulture);
            }
        }

        public static string CommandIds_SelectSpeechMeasurementTypeWR2
        {
            get
            {
                return ResourceManager.GetString("CommandIds_SelectSpeechMeasurementTypeWR2", resourceCulture);
            }
        }

        public static string CommandIds_SelectSpeechMeasurementTypeWR3
        {
            get
            {
                return ResourceManager.GetString("CommandIds_SelectSpeechMeasurementTypeWR3", resourceCulture);
            }
        }

        public static string CommandIds_SisiFivedB
        {
            get
            {
                return ResourceManager.GetString("CommandIds_SisiFivedB", resourceCulture);
            }
        }

        public static string CommandIds_SisiOnedB
        {
            get
            {
                return ResourceManager.GetString("CommandIds_SisiOnedB", resourceCulture);
            }
        }

        public static string CommandIds_SisiTwodB
        {
            get
            {
                return ResourceManager.GetString("CommandIds_SisiTwodB", resourceCulture);
            }
        }

        public static string CommandIds_SisiZerodB
        {
            get
            {
                return ResourceManager.GetString("CommandIds_SisiZerodB", resourceCulture);
            }
        }

        public static string CommandIds_Start
        {
            get
            {
                return ResourceManager.GetString("CommandIds_Start", resourceCulture);
            }
        }

        public static string CommandIds_StepSize1
        {
            get
            {
                return ResourceManager.GetString("CommandIds_StepSize1", resourceCulture);
            }
        }

        public static string CommandIds_StepSize2
        {
            get
            {
                return ResourceManager.GetString("CommandIds_StepSize2", resourceCulture);
            }
        }

        public static string CommandIds_StepSize5
        {
            get
            {
                return ResourceManager.GetString("CommandIds_StepSize5", resourceCulture);
            }
        }

        public static string CommandIds_Stop
        {
            get
            {
                return ResourceManager.GetString("CommandIds_Stop", resourceCulture);
            }
        }

        public static string CommandIds_Stopwave
        {
            get
            {
                return ResourceManager.GetString("CommandIds_Stopwave", resourceCulture);
            }
        }

        public static string CommandIds_StoreCenter
        {
            get
            {
                return ResourceManager.GetString("CommandIds_StoreCenter", resourceCulture);
            }
        }

        public static string CommandIds_StoreHeard
        {
            get
            {
                return ResourceManager.GetString("CommandIds_StoreHeard", resourceCulture);
            }
        }

        public static string CommandIds_StoreHeardChannel2
        {
            get
            {
                return ResourceManager.GetString("CommandIds_StoreHeardChannel2", resourceCulture);
            }
        }

        public static string CommandIds_StoreLeft
        {
            get
            {
                return ResourceManager.GetString("CommandIds_StoreLeft", resourceCulture);
            }
        }

        public static string CommandIds_StoreNoReaction
        {
            get
            {
                return ResourceManager.GetString("CommandIds_StoreNoReaction", resourceCulture);
            }
        }

        public static string CommandIds_StoreNotHeard
        {
            get
            {
                return ResourceManager.GetString("CommandIds_StoreNotHeard", resourceCulture);
            }
        }

        public static string CommandIds_StoreNotHeardChannel2
        {
            get
            {
                return ResourceManager.GetString("CommandIds_StoreNotHeardChannel2", resourceCulture);
            }
        }

        public static string CommandIds_StoreRight
        {
            get
            {
                return ResourceManager.GetString("CommandIds_StoreRight", resourceCulture);
            }
        }

        public static string CommandIds_SwitchSpeechCd
        {
            get
            {
                return ResourceManager.GetString("CommandIds_SwitchSpeechCd", resourceCulture);
            }
        }

        public static string CommandIds_SwitchSpeechMic
        {
            get
            {
                return ResourceManager.GetString("CommandIds_SwitchSpeechMic", resourceCulture);
            }
        }

        public static string CommandIds_SwitchSpeechWave
        {
            get
            {
                return ResourceManager.GetString("CommandIds_SwitchSpeechWave", resourceCulture);
            }
        }

        public static string CommandIds_SwitchToBekesyTest
        {
            get
            {
                return ResourceManager.GetString("CommandIds_SwitchToBekesyTest", resourceCulture);
            }
        }

        public static string CommandIds_SwitchToHlsTest
        {
            get
            {
                return ResourceManager.GetString("CommandIds_SwitchToHlsTest", resourceCulture);
            }
        }

        public static string CommandIds_SwitchToHughsonWestlakeTest
        {
            get
            {
                return ResourceManager.GetString("CommandIds_SwitchToHughsonWestlakeTest", resourceCulture);
            }
        }

        public static string CommandIds_SwitchToKnasterTest
        {
            get
            {
                return ResourceManager.GetString("CommandIds_SwitchToKnasterTest", resourceCulture);
            }
        }

        public static string CommandIds_SwitchToMhaTest
        {
            get
            {
                return ResourceManager.GetString("CommandIds_SwitchToMhaTest", resourceCulture);
            }
        }

        public static string CommandIds_SwitchToMldTest
        {
            get
            {
                return ResourceManager.GetString("CommandIds_SwitchToMldTest", resourceCulture);
            }
        }

        public static string CommandIds_SwitchToQuickSinTest
        {
            get
            {
                return ResourceManager.GetString("CommandIds_SwitchToQuickSinTest", resourceCulture);
            }
        }

        public static string CommandIds_SwitchToSisiTest
        {
            get
            {
                return ResourceManager.GetString("CommandIds_SwitchToSisiTest", resourceCulture);
            }
        }

        public static string CommandIds_SwitchToSpeechTest
        {
            get
            {
                return ResourceManager.GetString("CommandIds_SwitchToSpeechTest", resourceCulture);
            }
        }

        public static string CommandIds_SwitchToToneDecayTest
        {
            get
            {
                return ResourceManager.GetString("CommandIds_SwitchToToneDecayTest", resourceCulture);
            }
        }

        public static string CommandIds_SwitchToToneTest
        {
            get
            {
                return ResourceManager.GetString("CommandIds_SwitchToToneTest", resourceCulture);
            }
        }

        public static string CommandIds_SwitchToWeberTest
        {
            get
            {
                return ResourceManager.GetString("CommandIds_SwitchToWeberTest", resourceCulture);
            }
        }

        public static string CommandIds_TogelExtendedRange
        {
            get
            {
                return ResourceManager.GetString("CommandIds_TogelExtendedRange", resourceCulture);
            }
        }

        public static string CommandIds_TogelHeadSetInsertLeftChannel1
        {
            get
            {
                return ResourceManager.GetString("CommandIds_TogelHeadSetInsertLeftChannel1", resourceCulture);
            }
        }

        public static string CommandIds_TogelHeadSetInsertRightChannel1
        {
            get
            {
                return ResourceManager.GetString("CommandIds_TogelHeadSetInsertRightChannel1", resourceCulture);
            }
        }

        public static string CommandIds_TogelToneWarbelChannel1
        {
            get
            {
                return ResourceManager.GetString("CommandIds_TogelToneWarbelChannel1", resourceCulture);
            }
        }

        public static string CommandIds_ToggleAidded
        {
            get
            {
                return ResourceManager.GetString("CommandIds_ToggleAidded", resourceCulture);
            }
        }

        public static string CommandIds_ToggleBinaural
        {
            get
            {
                return ResourceManager.GetString("CommandIds_ToggleBinaural", resourceCulture);
            }
        }

        public static string CommandIds_ToggleHlsDampningLeft
        {
            get
            {
                return ResourceManager.GetString("CommandIds_ToggleHlsDampningLeft", resourceCulture);
            }
        }

        public static string CommandIds_ToggleHlsDampningRight
        {
            get
            {
                return ResourceManager.GetString("CommandIds_ToggleHlsDampningRight", resourceCulture);
            }
        }

        public static string CommandIds_ToggleStartPauseWavefile
        {
            get
            {
                return ResourceManager.GetString("CommandIds_ToggleStartPauseWavefile", resourceCulture);
            }
        }

        public static string CommandIds_ToggleStartStopWavefile
        {
            get
            {
                return ResourceManager.GetString("CommandIds_ToggleStartStopWavefile", resourceCulture);
            }
        }

        public static string CommandIds_TogleBoneRightLeftChannel1
        {
            get
            {
                return ResourceManager.GetString("CommandIds_TogleBoneRightLeftChannel1", resourceCulture);
            }
        }

        public static string CommandIds_TogleCD
        {
            get
            {
                return ResourceManager.GetString("CommandIds_TogleCD", resourceCulture);
            }
        }

        public static string CommandIds_TogleEditMode
        {
            get
            {
                return ResourceManager.GetString("CommandIds_TogleEditMode", resourceCulture);
            }
        }

        public static string CommandIds_TogleFFRightLeftChannel1
        {
            get
            {
                return ResourceManager.GetString("CommandIds_TogleFFRightLeftChannel1", resourceCulture);
            }
        }

        public static string CommandIds_TogleHighFreq
        {
            get
            {
                return ResourceManager.GetString("CommandIds_TogleHighFreq", resourceCulture);
            }
        }

        public static string CommandIds_TogleHighFreqZoom
        {
            get
            {
                return ResourceManager.GetString("CommandIds_TogleHighFreqZoom", resourceCulture);
            }
        }

        public static string CommandIds_TogleMaskingChannel2OnOff
        {
            get
            {
                return ResourceManager.GetString("CommandIds_TogleMaskingChannel2OnOff", resourceCulture);
            }
        }

        public static string CommandIds_TogleMic
        {
            get
            {
                return ResourceManager.GetString("CommandIds_TogleMic", resourceCulture);
            }
        }

        public static string CommandIds_TogleMonitor
        {
            get
            {
                return ResourceManager.GetString("CommandIds_TogleMonitor", resourceCulture);
            }
        }

        public static string CommandIds_TogleMouseOperatedMode
        {
            get
            {
                return ResourceManager.GetString("CommandIds_TogleMouseOperatedMode", resourceCulture);
            }
        }

        public static string CommandIds_TogleMultiFreq
        {
            get
            {
                return ResourceManager.GetString("CommandIds_TogleMultiFreq", resourceCulture);
            }
        }

        public static string CommandIds_TogleSingleAudiogram
        {
            get
            {
                return ResourceManager.GetString("CommandIds_TogleSingleAudiogram", resourceCulture);
            }
        }

        public static string CommandIds_TogleStartStop
        {
            get
            {
                return ResourceManager.GetString("CommandIds_TogleStartStop", resourceCulture);
            }
        }

        public static string CommandIds_TogleSyncronised
        {
            get
            {
                return ResourceManager.GetString("CommandIds_TogleSyncronised", resourceCulture);
            }
        }

        public static string CommandIds_TogleTalkBack
        {
            get
            {
                return ResourceManager.GetString("CommandIds_TogleTalkBack", resourceCulture);
            }
        }

        public static string CommandIds_TogleTalkForward
        {
            get
            {
                return ResourceManager.GetString("CommandIds_TogleTalkForward", resourceCulture);
            }
        }

        public static string CommandIds_TogleWaveFile
        {
            get
            {
                return ResourceManager.GetString("CommandIds_TogleWaveFile", resourceCulture);
            }
        }

        public static string CommandIds_ToneSwitchChannel1Activate
        {
            get
            {
                return ResourceManager.GetString("CommandIds_ToneSwitchChannel1Activate", resourceCulture);
            }
        }

        public static string CommandIds_ToneSwitchChannel1Deactivate
        {
            get
            {
                return ResourceManager.GetString("CommandIds_ToneSwitchChannel1Deactivate", resourceCulture);
            }
        }

        public static string CommandIds_ToneSwitchChannel2Activate
        {
            get
            {
                return ResourceManager.GetString("CommandIds_ToneSwitchChannel2Activate", resourceCulture);
            }
        }

        public static string CommandIds_ToneSwitchChannel2Deactivate
        {
            get
            {
                return ResourceManager.GetString("CommandIds_ToneSwitchChannel2Deactivate", resourceCulture);
            }
        }

        public static string CommandIds_TransferData
        {
            get
            {
                return ResourceManager.GetString("CommandIds_TransferData", resourceCulture);
            }
        }

        public static string CommandIds_Undefined
        {
            get
            {
                return ResourceManager.GetString("CommandIds_Undefined", resourceCulture);
            }
        }

        public static System.Drawing.Bitmap HLS_chk_33x33
        {
            get
            {
                object obj = ResourceManager.GetObject("HLS_chk_33x33", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        public static System.Drawing.Bitmap HLS_green_24x24
        {
            get
            {
                object obj = ResourceManager.GetObject("HLS_green_24x24", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        public static System.Drawing.Bitmap HLS_green_33x33
        {
            get
            {
                object obj = ResourceManager.GetObject("HLS_green_33x33", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        public static System.Drawing.Bitmap HLS_orange_24x24
        {
            get
            {
                object obj = ResourceManager.GetObject("HLS_orange_24x24", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        public static System.Drawing.Bitmap HW_green_24x24
        {
            get
            {
                object obj = ResourceManager.GetObject("HW_green_24x24", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        public static System.Drawing.Bitmap HW_green_33x33
        {
            get
            {
                object obj = ResourceManager.GetObject("HW_green_33x33", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        public static System.Drawing.Bitmap HW_orange_24x24
        {
            get
            {
                object obj = ResourceManager.GetObject("HW_orange_24x24", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        public static System.Drawing.Bitmap HW_orange_33x33
        {
            get
            {
                object obj = ResourceManager.GetObject("HW_orange_33x33", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        public static string InputChannel_CD1
        {
            get
            {
                return ResourceManager.GetString("InputChannel_CD1", resourceCulture);
            }
        }

        public static string InputChannel_CD2
        {
            get
            {
                return ResourceManager.GetString("InputChannel_CD2", resourceCulture);
            }
        }

        public static string InputChannel_KnasterNoise
        {
            get
            {
                return ResourceManager.GetString("InputChannel_KnasterNoise", resourceCulture);
            }
        }

        public static string InputChannel_Mic1
        {
            get
            {
                return ResourceManager.GetString("InputChannel_Mic1", resourceCulture);
            }
        }

        public static string InputChannel_Mic2
        {
            get
            {
                return ResourceManager.GetString("InputChannel_Mic2", resourceCulture);
            }
        }

        public static string InputChannel_Mic3
        {
            get
            {
                return ResourceManager.GetString("InputChannel_Mic3", resourceCulture);
            }
        }

        public static string InputChannel_NB
        {
            get
            {
                return ResourceManager.GetString("InputChannel_NB", resourceCulture);
            }
        }

        public static string InputChannel_PediatricNoise
        {
            get
            {
                return ResourceManager.GetString("InputChannel_PediatricNoise", resourceCulture);
            }
        }

        public static string InputChannel_SN
        {
            get
            {
                return ResourceManager.GetString("InputChannel_SN", resourceCulture);
            }
        }

        public static string InputChannel_TEN_Noise
        {
            get
            {
                return ResourceManager.GetString("InputChannel_TEN_Noise", resourceCulture);
            }
        }

        public static string InputChannel_Tone
        {
            get
            {
                return ResourceManager.GetString("InputChannel_Tone", resourceCulture);
            }
        }

        public static string InputChannel_Undefined
        {
            get
            {
                return ResourceManager.GetString("InputChannel_Undefined", resourceCulture);
            }
        }

        public static string InputChannel_Wable_tone
        {
            get
            {
                return ResourceManager.GetString("InputChannel_Wable_tone", resourceCulture);
            }
        }

        public static string InputChannel_Wavefile
        {
            get
            {
                return ResourceManager.GetString("InputChannel_Wavefile", resourceCulture);
            }
        }

        public static string InputChannel_Wavefile1
        {
            get
            {
                return ResourceManager.GetString("InputChannel_Wavefile1", resourceCulture);
            }
        }

        public static string InputChannel_Wavefile2
        {
            get
            {
                return ResourceManager.GetString("InputChannel_Wavefile2", resourceCulture);
            }
        }

        public static string InputChannel_WN
        {
            get
            {
                return ResourceManager.GetString("InputChannel_WN", resourceCulture);
            }
        }

        public static string Key_Channel1Input
        {
            get
            {
                return ResourceManager.GetString("Key_Channel1Input", resourceCulture);
            }
        }

        public static string Key_Channel1Output
        {
            get
            {
                return ResourceManager.GetString("Key_Channel1Output", resourceCulture);
            }
        }

        public static string Key_Channel2Input
        {
            get
            {
                return ResourceManager.GetString("Key_Channel2Input", resourceCulture);
            }
        }

        public static string Key_Channel2Output
        {
            get
            {
                return ResourceManager.GetString("Key_Channel2Output", resourceCulture);
            }
        }

        public static string Key_F1
        {
            get
            {
                return ResourceManager.GetString("Key_F1", resourceCulture);
            }
        }

        public static string Key_F2
        {
            get
            {
                return ResourceManager.GetString("Key_F2", resourceCulture);
            }
        }

        public static string Key_F3
        {
            get
            {
                return ResourceManager.GetString("Key_F3", resourceCulture);
            }
        }

        public static string Key_F4
        {
            get
            {
                return ResourceManager.GetString("Key_F4", resourceCulture);
            }
        }

        public static string Key_Function
        {
            get
            {
                return ResourceManager.GetString("Key_Function", resourceCulture);
            }
        }

        public static string Key_Store
        {
            get
            {
                return ResourceManager.GetString("Key_Store", resourceCulture);
            }
        }

        public static string Key_TalkBack
        {
            get
            {
                return ResourceManager.GetString("Key_TalkBack", resourceCulture);
            }
        }

        public static string Key_TalkForward
        {
            get
            {
                return ResourceManager.GetString("Key_TalkForward", resourceCulture);
            }
        }

        public static System.Drawing.Bitmap Knaster_chk_33x33
        {
            get
            {
                object obj = ResourceManager.GetObject("Knaster_chk_33x33", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        public static System.Drawing.Bitmap Knaster_green_24x24
        {
            get
            {
                object obj = ResourceManager.GetObject("Knaster_green_24x24", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        public static System.Drawing.Bitmap Knaster_green_33x33
        {
            get
            {
                object obj = ResourceManager.GetObject("Knaster_green_33x33", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        public static System.Drawing.Bitmap Knaster_orange_24x24
        {
            get
            {
                object obj = ResourceManager.GetObject("Knaster_orange_24x24", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        public static System.Drawing.Bitmap MDL_chk_33x33
        {
            get
            {
                object obj = ResourceManager.GetObject("MDL_chk_33x33", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        public static System.Drawing.Bitmap MDL_green_24x24
        {
            get
            {
                object obj = ResourceManager.GetObject("MDL_green_24x24", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        public static System.Drawing.Bitmap MDL_orange_24x24
        {
            get
            {
                object obj = ResourceManager.GetObject("MDL_orange_24x24", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        public static System.Drawing.Bitmap MHA_chk_33x33
        {
            get
            {
                object obj = ResourceManager.GetObject("MHA_chk_33x33", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        public static System.Drawing.Bitmap MHA_green_24x24
        {
            get
            {
                object obj = ResourceManager.GetObject("MHA_green_24x24", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        public static System.Drawing.Bitmap MHA_green_33x33
        {
            get
            {
                object obj = ResourceManager.GetObject("MHA_green_33x33", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        public static System.Drawing.Bitmap MHA_orange_24x24
        {
            get
            {
                object obj = ResourceManager.GetObject("MHA_orange_24x24", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        public static System.Drawing.Bitmap Mic_33x33
        {
            get
            {
                object obj = ResourceManager.GetObject("Mic_33x33", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        public static System.Drawing.Bitmap Mic_chk_33x33
        {
            get
            {
                object obj = ResourceManager.GetObject("Mic_chk_33x33", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        public static System.Drawing.Bitmap MLD_green_33x33
        {
            get
            {
                object obj = ResourceManager.GetObject("MLD_green_33x33", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        public static System.Drawing.Bitmap Note_32x32
        {
            get
            {
                object obj = ResourceManager.GetObject("Note_32x32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        public static System.Drawing.Bitmap Note_chk_32x32
        {
            get
            {
                object obj = ResourceManager.GetObject("Note_chk_32x32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        public static string OutputChannel_AudiometricHeadPhones
        {
            get
            {
                return ResourceManager.GetString("OutputChannel_AudiometricHeadPhones", resourceCulture);
            }
        }

        public static string OutputChannel_Bone
        {
            get
            {
                return ResourceManager.GetString("OutputChannel_Bone", resourceCulture);
            }
        }

        public static string OutputChannel_Bone_Left
        {
            get
            {
                return ResourceManager.GetString("OutputChannel_Bone_Left", resourceCulture);
            }
        }

        public static string OutputChannel_Bone_Right
        {
            get
            {
                return ResourceManager.GetString("OutputChannel_Bone_Right", resourceCulture);
            }
        }

        public static string OutputChannel_Both
        {
            get
            {
                return ResourceManager.GetString("OutputChannel_Both", resourceCulture);
            }
        }

        public static string OutputChannel_FF
        {
            get
            {
                return ResourceManager.GetString("OutputChannel_FF", resourceCulture);
            }
        }

        public static string OutputChannel_FF1
        {
            get
            {
                return ResourceManager.GetString("OutputChannel_FF1", resourceCulture);
            }
        }

        public static string OutputChannel_FF1L
        {
            get
            {
                return ResourceManager.GetString("OutputChannel_FF1L", resourceCulture);
            }
        }

        public static string OutputChannel_FF2
        {
            get
            {
                return ResourceManager.GetString("OutputChannel_FF2", resourceCulture);
            }
        }

        public static string OutputChannel_HF_HLS_Sockets
        {
            get
            {
                return ResourceManager.GetString("OutputChannel_HF_HLS_Sockets", resourceCulture);
            }
        }

        public static string OutputChannel_HfHlsLeft
        {
            get
            {
                return ResourceManager.GetString("OutputChannel_HfHlsLeft", resourceCulture);
            }
        }

        public static string OutputChannel_HfHlsRight
        {
            get
            {
                return ResourceManager.GetString("OutputChannel_HfHlsRight", resourceCulture);
            }
        }

        public static string OutputChannel_HfLeft
        {
            get
            {
                return ResourceManager.GetString("OutputChannel_HfLeft", resourceCulture);
            }
        }

        public static string OutputChannel_HfRight
        {
            get
            {
                return ResourceManager.GetString("OutputChannel_HfRight", resourceCulture);
            }
        }

        public static string OutputChannel_Insert_Mask
        {
            get
            {
                return ResourceManager.GetString("OutputChannel_Insert_Mask", resourceCulture);
            }
        }

        public static string OutputChannel_InsertBoth
        {
            get
            {
                return ResourceManager.GetString("OutputChannel_InsertBoth", resourceCulture);
            }
        }

        public static string OutputChannel_InsertLeft
        {
            get
            {
                return ResourceManager.GetString("OutputChannel_InsertLeft", resourceCulture);
            }
        }

        public static string OutputChannel_InsertRight
        {
            get
            {
                return ResourceManager.GetString("OutputChannel_InsertRight", resourceCulture);
            }
        }

        public static string OutputChannel_Left
        {
            get
            {
                return ResourceManager.GetString("OutputChannel_Left", resourceCulture);
            }
        }

        public static string OutputChannel_Off
        {
            get
            {
                return ResourceManager.GetString("OutputChannel_Off", resourceCulture);
            }
        }

        public static string OutputChannel_Right
        {
            get
            {
                return ResourceManager.GetString("OutputChannel_Right", resourceCulture);
            }
        }

        public static string OutputChannel_Undefined
        {
            get
            {
                return ResourceManager.GetString("OutputChannel_Undefined", resourceCulture);
            }
        }

        public static System.Drawing.Bitmap QSIN_green_24x24
        {
            get
            {
                object obj = ResourceManager.GetObject("QSIN_green_24x24", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        public static System.Drawing.Bitmap QSIN_orange_24x24
        {
            get
            {
                object obj = ResourceManager.GetObject("QSIN_orange_24x24", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        public static System.Drawing.Bitmap Quicksin_green_33x33
        {
            get
            {
                object obj = ResourceManager.GetObject("Quicksin_green_33x33", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        public static System.Drawing.Bitmap Quicksing_chk_33x33
        {
            get
            {
                object obj = ResourceManager.GetObject("Quicksing_chk_33x33", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        public static System.Drawing.Bitmap SISI_chk_33x33
        {
            get
            {
                object obj = ResourceManager.GetObject("SISI_chk_33x33", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        public static System.Drawing.Bitmap SISI_green_24x24
        {
            get
            {
                object obj = ResourceManager.GetObject("SISI_green_24x24", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        public static System.Drawing.Bitmap Sisi_green_33x33
        {
            get
            {
                object obj = ResourceManager.GetObject("Sisi_green_33x33", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        public static System.Drawing.Bitmap SISI_orange_24x24
        {
            get
            {
                object obj = ResourceManager.GetObject("SISI_orange_24x24", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        public static System.Drawing.Bitmap Speach_33x33
        {
            get
            {
                object obj = ResourceManager.GetObject("Speach_33x33", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        public static System.Drawing.Bitmap Speech_chk_33x33
        {
            get
            {
                object obj = ResourceManager.GetObject("Speech_chk_33x33", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        public static string TextBinaural
        {
            get
            {
                return ResourceManager.GetString("TextBinaural", resourceCulture);
            }
        }

        public static string textBone
        {
            get
            {
                return ResourceManager.GetString("textBone", resourceCulture);
            }
        }

        public static string TextCPT
        {
            get
            {
                return ResourceManager.GetString("TextCPT", resourceCulture);
            }
        }

        public static string textFF
        {
            get
            {
                return ResourceManager.GetString("textFF", resourceCulture);
            }
        }

        public static string textInserts
        {
            get
            {
                return ResourceManager.GetString("textInserts", resourceCulture);
            }
        }

        public static string TextKeyAlt
        {
            get
            {
                return ResourceManager.GetString("TextKeyAlt", resourceCulture);
            }
        }

        public static string TextKeyLeftCtrl
        {
            get
            {
                return ResourceManager.GetString("TextKeyLeftCtrl", resourceCulture);
            }
        }

        public static string TextKeyPageDown
        {
            get
            {
                return ResourceManager.GetString("TextKeyPageDown", resourceCulture);
            }
        }

        public static string TextKeyRightCtrl
        {
            get
            {
                return ResourceManager.GetString("TextKeyRightCtrl", resourceCulture);
            }
        }

        public static string TextKeyShift
        {
            get
            {
                return ResourceManager.GetString("TextKeyShift", resourceCulture);
            }
        }

        public static string TextKeySpace
        {
            get
            {
                return ResourceManager.GetString("TextKeySpace", resourceCulture);
            }
        }

        public static string TextMaskingNotPossible
        {
            get
            {
                return ResourceManager.GetString("TextMaskingNotPossible", resourceCulture);
            }
        }

        public static string textPhone
        {
            get
            {
                return ResourceManager.GetString("textPhone", resourceCulture);
            }
        }

        public static string TextPTAAC
        {
            get
            {
                return ResourceManager.GetString("TextPTAAC", resourceCulture);
            }
        }

        public static string TextPTABC
        {
            get
            {
                return ResourceManager.GetString("TextPTABC", resourceCulture);
            }
        }

        public static string textShortcut1
        {
            get
            {
                return ResourceManager.GetString("textShortcut1", resourceCulture);
            }
        }

        public static string textShortcut2
        {
            get
            {
                return ResourceManager.GetString("textShortcut2", resourceCulture);
            }
        }

        public static string textShortcut3
        {
            get
            {
                return ResourceManager.GetString("textShortcut3", resourceCulture);
            }
        }

        public static string TextShortcutKey1
        {
            get
            {
                return ResourceManager.GetString("TextShortcutKey1", resourceCulture);
            }
        }

        public static string TextShortcutKey2
        {
            get
            {
                return ResourceManager.GetString("TextShortcutKey2", resourceCulture);
            }
        }

        public static string TextShortcutKey3
        {
            get
            {
                return ResourceManager.GetString("TextShortcutKey3", resourceCulture);
            }
        }

        public static string TextShortcutKey4
        {
            get
            {
                return ResourceManager.GetString("TextShortcutKey4", resourceCulture);
            }
        }

        public static string TextShortcutKeyCommon
        {
            get
            {
                return ResourceManager.GetString("TextShortcutKeyCommon", resourceCulture);
            }
        }

        public static string TextShortcutKeyCommon1
        {
            get
            {
                return ResourceManager.GetString("TextShortcutKeyCommon1", resourceCulture);
            }
        }

        public static string TextShortcutKeyCommon2
        {
            get
            {
                return ResourceManager.GetString("TextShortcutKeyCommon2", resourceCulture);
            }
        }

        public static string TextShortcutKeyCommon3
        {
            get
            {
                return ResourceManager.GetString("TextShortcutKeyCommon3", resourceCulture);
            }
        }

        public static string TextShortcutKeyLeftCtrl
        {
            get
            {
                return ResourceManager.GetString("TextShortcutKeyLeftCtrl", resourceCulture);
            }
        }

        public static string TextShortcutKeyRestrictedkeys
        {
            get
            {
                return ResourceManager.GetString("TextShortcutKeyRestrictedkeys", resourceCulture);
            }
        }

        public static string TextShortcutKeyRightCtrl
        {
            get
            {
                return ResourceManager.GetString("TextShortcutKeyRightCtrl", resourceCulture);
            }
        }

        public static string TextShortcutKeySpace
        {
            get
            {
                return ResourceManager.GetString("TextShortcutKeySpace", resourceCulture);
            }
        }

        public static string TextTooLittleMasking
        {
            get
            {
                return ResourceManager.GetString("TextTooLittleMasking", resourceCulture);
            }
        }

        public static string TextTooMuchMasking
        {
            get
            {
                return ResourceManager.GetString("TextTooMuchMasking", resourceCulture);
            }
        }

        public static System.Drawing.Bitmap ToneDecay_green_33x33
        {
            get
            {
                object obj = ResourceManager.GetObject("ToneDecay_green_33x33", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        public static System.Drawing.Bitmap ToneDecay_orange_33x33
        {
            get
            {
                object obj = ResourceManager.GetObject("ToneDecay_orange_33x33", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        public static string WaveSpeechSyllabicTypes_Multi
        {
            get
            {
                return ResourceManager.GetString("WaveSpeechSyllabicTypes_Multi", resourceCulture);
            }
        }

        public static string WaveSpeechSyllabicTypes_Single
        {
            get
            {
                return ResourceManager.GetString("WaveSpeechSyllabicTypes_Single", resourceCulture);
            }
        }

        public static string WaveSpeechType_Numbers
        {
            get
            {
                return ResourceManager.GetString("WaveSpeechType_Numbers", resourceCulture);
            }
        }

        public static string WaveSpeechType_Sentences
        {
            get
            {
                return ResourceManager.GetString("WaveSpeechType_Sentences", resourceCulture);
            }
        }

        public static string WaveSpeechType_Words
        {
            get
            {
                return ResourceManager.GetString("WaveSpeechType_Words", resourceCulture);
            }
        }

        public static System.Drawing.Bitmap Weber_chk_33x33
        {
            get
            {
                object obj = ResourceManager.GetObject("Weber_chk_33x33", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        public static System.Drawing.Bitmap Weber_green_33x33
        {
            get
            {
                object obj = ResourceManager.GetObject("Weber_green_33x33", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
    }
}
