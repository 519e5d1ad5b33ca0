namespace ZALNERO.AUD.AUDHUD.Properties {
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    public class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("ZALNERO.AUD.AUDHUD.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        public static string BlackDisplay_PaintText_Alt {
            get {
                return ResourceManager.GetString(FontCatalog.ResourceStrings.Decode(970), resourceCulture);
            }
        }
        
        public static string BlackDisplay_PaintText_Man {
            get {
                return ResourceManager.GetString(FontCatalog.ResourceStrings.Decode(1026), resourceCulture);
            }
        }
        
        public static string BlackDisplay_PaintText_Masking {
            get {
                return ResourceManager.GetString(FontCatalog.ResourceStrings.Decode(1082), resourceCulture);
            }
        }
        
        public static string BlackDisplay_PaintText_Rev {
            get {
                return ResourceManager.GetString(FontCatalog.ResourceStrings.Decode(1146), resourceCulture);
            }
        }
        
        public static string BlackDisplay_PaintText_Sim {
            get {
                return ResourceManager.GetString(FontCatalog.ResourceStrings.Decode(1202), resourceCulture);
            }
        }
        
        public static string CenterButton_InitializeComponent_StoreButton {
            get {
                return ResourceManager.GetString(FontCatalog.ResourceStrings.Decode(1258), resourceCulture);
            }
        }
        
        public static string CorrectIncorrect {
            get {
                return ResourceManager.GetString(FontCatalog.ResourceStrings.Decode(1350), resourceCulture);
            }
        }
        
        public static string Decibel {
            get {
                return ResourceManager.GetString(FontCatalog.ResourceStrings.Decode(1386), resourceCulture);
            }
        }
        
        public static global::System.Drawing.Bitmap Diode_amber_10x10 {
            get {
                object obj = ResourceManager.GetObject(FontCatalog.ResourceStrings.Decode(1394), resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        public static global::System.Drawing.Bitmap Diode_gray_10x10 {
            get {
                object obj = ResourceManager.GetObject(FontCatalog.ResourceStrings.Decode(1432), resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        public static global::System.Drawing.Bitmap Diode_green_10x10 {
            get {
                object obj = ResourceManager.GetObject(FontCatalog.ResourceStrings.Decode(1468), resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        public static global::System.Drawing.Bitmap Diode_purple_10x10 {
            get {
                object obj = ResourceManager.GetObject(FontCatalog.ResourceStrings.Decode(1506), resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        public static global::System.Drawing.Bitmap Diode_yellow_10x10 {
            get {
                object obj = ResourceManager.GetObject(FontCatalog.ResourceStrings.Decode(1546), resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        public static global::System.Drawing.Bitmap Ear_left_aid_24x24 {
            get {
                object obj = ResourceManager.GetObject(FontCatalog.ResourceStrings.Decode(1586), resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        public static string FFeqHL {
            get {
                return ResourceManager.GetString(FontCatalog.ResourceStrings.Decode(1626), resourceCulture);
            }
        }
        
        public static string Frequency {
            get {
                return ResourceManager.GetString(FontCatalog.ResourceStrings.Decode(1642), resourceCulture);
            }
        }
        
        public static global::System.Drawing.Bitmap HeadUpDisplay {
            get {
                object obj = ResourceManager.GetObject(FontCatalog.ResourceStrings.Decode(864), resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        public static string HeadUpDisplay_TestLogicExtendedRangeChannel2Changed_____Extended_range {
            get {
                return ResourceManager.GetString(FontCatalog.ResourceStrings.Decode(1664), resourceCulture);
            }
        }
        
        public static string HL {
            get {
                return ResourceManager.GetString(FontCatalog.ResourceStrings.Decode(242), resourceCulture);
            }
        }
        
        public static string HLS {
            get {
                return ResourceManager.GetString(FontCatalog.ResourceStrings.Decode(1808), resourceCulture);
            }
        }
        
        public static string Hz {
            get {
                return ResourceManager.GetString(FontCatalog.ResourceStrings.Decode(250), resourceCulture);
            }
        }
        
        public static string Knaster {
            get {
                return ResourceManager.GetString(FontCatalog.ResourceStrings.Decode(1818), resourceCulture);
            }
        }
        
        public static string Left {
            get {
                return ResourceManager.GetString(FontCatalog.ResourceStrings.Decode(1836), resourceCulture);
            }
        }
        
        public static string Left_ON {
            get {
                return ResourceManager.GetString(FontCatalog.ResourceStrings.Decode(1848), resourceCulture);
            }
        }
        
        public static string LeftUpperDesc {
            get {
                return ResourceManager.GetString(FontCatalog.ResourceStrings.Decode(1866), resourceCulture);
            }
        }
        
        public static string LevelUpDownButton_InitializeComponent_Tahoma {
            get {
                return ResourceManager.GetString("LevelUpDownButton_InitializeComponent_Tahoma", resourceCulture);
            }
        }
        
        public static string LevelUpDownButton_InitializeComponent_Stimuli {
            get {
                return ResourceManager.GetString(FontCatalog.ResourceStrings.Decode(1896), resourceCulture);
            }
        }
        
        public static string MHA {
            get {
                return ResourceManager.GetString(FontCatalog.ResourceStrings.Decode(1990), resourceCulture);
            }
        }
        
        public static string MLD {
            get {
                return ResourceManager.GetString(FontCatalog.ResourceStrings.Decode(2000), resourceCulture);
            }
        }
        
        public static global::System.Drawing.Bitmap Multipulse {
            get {
                object obj = ResourceManager.GetObject(FontCatalog.ResourceStrings.Decode(2010), resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        public static global::System.Drawing.Bitmap MultipulseGray {
            get {
                object obj = ResourceManager.GetObject(FontCatalog.ResourceStrings.Decode(2034), resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        public static global::System.Drawing.Bitmap MultipulseWhite {
            get {
                object obj = ResourceManager.GetObject(FontCatalog.ResourceStrings.Decode(2066), resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        public static string Normal {
            get {
                return ResourceManager.GetString(FontCatalog.ResourceStrings.Decode(2100), resourceCulture);
            }
        }
        
        public static string OutputChannel {
            get {
                return ResourceManager.GetString(FontCatalog.ResourceStrings.Decode(2116), resourceCulture);
            }
        }
        
        public static string Right {
            get {
                return ResourceManager.GetString(FontCatalog.ResourceStrings.Decode(2146), resourceCulture);
            }
        }
        
        public static string Right_ON {
            get {
                return ResourceManager.GetString(FontCatalog.ResourceStrings.Decode(2160), resourceCulture);
            }
        }
        
        public static string RightUpperDesc {
            get {
                return ResourceManager.GetString(FontCatalog.ResourceStrings.Decode(2180), resourceCulture);
            }
        }
        
        public static string ScoreDesc {
            get {
                return ResourceManager.GetString(FontCatalog.ResourceStrings.Decode(2212), resourceCulture);
            }
        }
        
        public static string ScoreUnit {
            get {
                return ResourceManager.GetString(FontCatalog.ResourceStrings.Decode(2234), resourceCulture);
            }
        }
        
        public static global::System.Drawing.Bitmap Singlepulse {
            get {
                object obj = ResourceManager.GetObject(FontCatalog.ResourceStrings.Decode(2256), resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        public static global::System.Drawing.Bitmap SinglepulseGray {
            get {
                object obj = ResourceManager.GetObject(FontCatalog.ResourceStrings.Decode(2282), resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        public static global::System.Drawing.Bitmap SinglepulseWhite {
            get {
                object obj = ResourceManager.GetObject(FontCatalog.ResourceStrings.Decode(2316), resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        public static string SISI {
            get {
                return ResourceManager.GetString(FontCatalog.ResourceStrings.Decode(2352), resourceCulture);
            }
        }
        
        public static string SpeechScore {
            get {
                return ResourceManager.GetString(FontCatalog.ResourceStrings.Decode(2364), resourceCulture);
            }
        }
        
        public static string TextAutoMaskingHelp {
            get {
                return ResourceManager.GetString(FontCatalog.ResourceStrings.Decode(2390), resourceCulture);
            }
        }
        
        public static string textBone {
            get {
                return ResourceManager.GetString(FontCatalog.ResourceStrings.Decode(2432), resourceCulture);
            }
        }
        
        public static string textInsertLeft {
            get {
                return ResourceManager.GetString(FontCatalog.ResourceStrings.Decode(2452), resourceCulture);
            }
        }
        
        public static string textInsertRight {
            get {
                return ResourceManager.GetString(FontCatalog.ResourceStrings.Decode(2484), resourceCulture);
            }
        }
        
        public static string textOff {
            get {
                return ResourceManager.GetString(FontCatalog.ResourceStrings.Decode(2518), resourceCulture);
            }
        }
        
        public static string textTone {
            get {
                return ResourceManager.GetString(FontCatalog.ResourceStrings.Decode(2536), resourceCulture);
            }
        }
        
        public static string Tone {
            get {
                return ResourceManager.GetString(FontCatalog.ResourceStrings.Decode(2556), resourceCulture);
            }
        }
        
        public static string Weber {
            get {
                return ResourceManager.GetString(FontCatalog.ResourceStrings.Decode(2568), resourceCulture);
            }
        }
        
        public static string WordCounter {
            get {
                return ResourceManager.GetString(FontCatalog.ResourceStrings.Decode(2582), resourceCulture);
            }
        }
    }
}
