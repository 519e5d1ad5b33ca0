using System;
using System.Collections.Generic;

namespace ZenveNo.Logic.Tools
{
    /// <summary>
    /// Keeps the objects that must be disposed when the process ends; an object that is disposed
    /// before that removes itself with the id that Add returned.
    /// </summary>
    public static class AutoDispose
    {
        private static readonly Dictionary<int, IDisposable> objects = new Dictionary<int, IDisposable>();
        private static int nextId;

        static AutoDispose()
        {
            AppDomain.CurrentDomain.ProcessExit += delegate { DisposeAll(); };
        }

        public static int Add(IDisposable obj)
        {
            lock (objects)
            {
                objects.Add(++nextId, obj);
                return nextId;
            }
        }

        public static void Remove(int id)
        {
            lock (objects)
                objects.Remove(id);
        }

        private static void DisposeAll()
        {
            IDisposable[] remaining;
            lock (objects)
            {
                remaining = new IDisposable[objects.Count];
                objects.Values.CopyTo(remaining, 0);
                objects.Clear();
            }
            foreach (IDisposable obj in remaining)
                obj.Dispose();
        }
    }
}
