// ThorControlCreator names the calling assembly's product.
[assembly: System.Reflection.AssemblyProduct("Tests")]
// The stand-in devices are static (Stubs.StandInDevice.Attached, the sound devices), so test classes
// that change them must not run beside the ones that use them.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]
