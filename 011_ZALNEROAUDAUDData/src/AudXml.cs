namespace ZALNERO.AUD.AUDData
{
    /// <summary>
    /// Element names of the saved test results.
    /// </summary>
    public static class AudXml
    {
        public const string TestResult = "TestResult";

        public const string TonePTA = "TestDataSet";

        public const string Records = "Records";

        public const string ItemPath = "Item";

        public const string earsideNodeName = "EarSide";

        public const string HOERTECH_OLDENBURG_RESULT = "HoertechOldenburgResult";

        /// <summary>
        /// Names of the 1.0.0.1 result format.
        /// </summary>
        public static class vrsn1_0_0_1
        {
            public const string resultNodeName = "Result";
        }
    }
}
