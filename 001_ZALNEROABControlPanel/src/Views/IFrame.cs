namespace ZALNERO.ABControlPanel.Views
{
    internal interface IFrame
    {
        /// <summary>
        /// Close frame.
        /// </summary>
        void Close();
    }
}
