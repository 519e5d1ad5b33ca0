/*
 * Supplies assemblies carried inside this assembly as resources when the runtime cannot find them
 * elsewhere. EnsureInitialized attaches the AppDomain resolve handler once. The handler loads the
 * resource named after the requested assembly and returns null when there is none, so the runtime
 * goes on with its usual failure.
 */
using System;
using System.IO;
using System.Reflection;

namespace EmbeddedResources
{
    /// <summary>
    /// Resolves assemblies that this assembly carries as manifest resources ("Name.dll").
    /// </summary>
    internal static class ResourceLoader
    {
        private static bool initialized;

        internal static void EnsureInitialized()
        {
            // The lock together with the flag means repeated or concurrent calls attach the
            // handler only once.
            lock (typeof(ResourceLoader))
            {
                if (initialized)
                {
                    return;
                }
                AppDomain.CurrentDomain.AssemblyResolve += OnAssemblyResolve;
                initialized = true;
            }
        }

        private static Assembly OnAssemblyResolve(object sender, ResolveEventArgs args)
        {
            Assembly self = typeof(ResourceLoader).Assembly;
            string resourceName = new AssemblyName(args.Name).Name + ".dll";
            using (Stream stream = self.GetManifestResourceStream(resourceName))
            {
                if (stream == null)
                {
                    return null;
                }
                byte[] data = new byte[stream.Length];
                stream.Read(data, 0, data.Length);
                return Assembly.Load(data);
            }
        }
    }
}
