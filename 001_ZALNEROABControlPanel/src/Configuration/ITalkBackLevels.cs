namespace ZALNERO.ABControlPanel.Configuration
{
    /// <summary>
    /// Interface for talk back levels.
    /// </summary>
    internal interface ITalkBackLevels
    {
        /// <summary>
        /// Level of talk back.
        /// </summary>
        double TalkBackLevel { get; set; }
    }
}
