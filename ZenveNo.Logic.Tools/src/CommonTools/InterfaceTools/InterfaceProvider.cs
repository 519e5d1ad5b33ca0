using System;
using System.Collections.Generic;

namespace ZenveNo.CommonTools.InterfaceTools
{
    /// <summary>Holds one implementation per interface type, looked up by that type.</summary>
    public class InterfaceProvider
    {
        private readonly Dictionary<Type, object> interfaces = new Dictionary<Type, object>();

        public void SetInterface<T>(T implementation) where T : class
        {
            lock (interfaces)
                interfaces[typeof(T)] = implementation;
        }

        /// <summary>The implementation set for T, or default(T).</summary>
        public T GetInterface<T>()
        {
            object implementation;
            lock (interfaces)
                interfaces.TryGetValue(typeof(T), out implementation);
            return implementation is T ? (T)implementation : default(T);
        }
    }
}
