namespace ZenveNo.XmlTools
{
    /// <summary>Names of the attributes kept on the root element of documents made by XmlHelper.</summary>
    public static class XmlAttribute_Pieces
    {
        public const string TypeAttribute = "type";
        public const string VersionAttribute = "version";
        public const string LastCalibrationDateAttribute = "LastCalibrationDate";
    }
}
