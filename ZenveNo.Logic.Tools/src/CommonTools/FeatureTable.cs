namespace ZenveNo.CommonTools
{
    /// <summary>Table of the features a measurement factory offers.</summary>
    public class FeatureTable
    {
    }
}
