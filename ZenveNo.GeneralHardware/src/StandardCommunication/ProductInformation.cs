namespace ZenveNo.StandardCommunication
{
    /// <summary>What the device reports about itself.</summary>
    public class ProductInformation
    {
        public string Product { get; set; }
    }
}
