namespace ZALNERO.AUD.AUDCommon.PropertiesSystem
{
    /// <summary>
    /// One named text of the speech material's parameter file.
    /// </summary>
    public class Component
    {
        private readonly string value;

        public Component(string value)
        {
            this.value = value;
        }

        public string Value
        {
            get { return value; }
        }
    }
}
