namespace RGcISo0peWOKE2NTT8
{
    /// <summary>
    /// A channel that runs beside a measurement: all channels are set up, then started, the
    /// measurement starts, and then AfterStart is called on each.
    /// </summary>
    internal interface IAuxiliaryChannel
    {
        void Setup();
        void Start();
        void AfterStart();
        void Stop();
    }
}
