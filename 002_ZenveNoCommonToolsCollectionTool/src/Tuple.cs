/*
 * Holds three values of independent types in one mutable object. The constructor stores them
 * through the public property setters, and each getter and setter reads or writes its own private
 * field with no checks, so null or default values are kept exactly as given.
 */
using System;
namespace ZenveNo.CommonTools.CollectionTools {
    public class Tuple<T1, T2, T3> {
        private T1 item1;
        private T2 item2;
        private T3 item3;
        /// <summary>
        /// NoInlining asks the runtime never to inline this constructor, so each call stays a
        /// separate method call; every accessor below carries the same option.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public Tuple(T1 item1, T2 item2, T3 item3) {
            // Assigning through the properties makes construction follow the same path as any
            // later write to Item1, Item2 or Item3.
            Item1 = item1;
            Item2 = item2;
            Item3 = item3;
        }
        public T1 Item1 {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return item1;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set {
                item1 = value;
            }
        }
        public T2 Item2 {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return item2;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set {
                item2 = value;
            }
        }
        public T3 Item3 {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return item3;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set {
                item3 = value;
            }
        }
    }
}
