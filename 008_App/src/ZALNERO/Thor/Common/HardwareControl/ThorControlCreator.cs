/*
 * Builds a DacController either for a real link, named after the calling assembly's product
 * attribute, or as a simulation with no communication object.
 */
namespace ZALNERO.Thor.Common.HardwareControl
{
    using System.Reflection;
    using ZenveNo.HardwareControl;
    using ZenveNo.StandardCommunication;
    using global::Hardware.DacControl;
	
    public static class ThorControlCreator
    {
        public static IHardwareControl CreateThorControl(IStandardCommunication comm, int productId)
        {
            // Reads the attribute from the caller of this method; an assembly without
            // AssemblyProductAttribute makes the [0] index throw.
            AssemblyProductAttribute assemblyProductAttribute = (AssemblyProductAttribute)Assembly.GetCallingAssembly().GetCustomAttributes(typeof(AssemblyProductAttribute), false)[0];
            return new DacController(comm, productId, assemblyProductAttribute.Product);
        }
        
        public static IHardwareControl CreateSimulatedControl()
        {
            return new DacController(null, 0, "");
        }
    }
}
