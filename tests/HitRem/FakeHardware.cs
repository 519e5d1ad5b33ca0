using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;

namespace Tests.HitRem
{
    /// <summary>
    /// Test double for any hardware interface: properties keep what was set, members of interface
    /// type give a fake of their own (the same one for the same arguments), and a member can be
    /// given behaviour by "Interface.Method" in the shared Handlers.
    /// </summary>
    internal class FakeHardware : RealProxy
    {
        private readonly Dictionary<string, Func<FakeHardware, object[], object>> handlers;
        private readonly Dictionary<string, object> values = new Dictionary<string, object>();

        private FakeHardware(Type type, Dictionary<string, Func<FakeHardware, object[], object>> handlers)
            : base(type)
        {
            this.handlers = handlers;
        }

        public static T Create<T>(Dictionary<string, Func<FakeHardware, object[], object>> handlers)
        {
            return (T)new FakeHardware(typeof(T), handlers).GetTransparentProxy();
        }

        public object this[string property]
        {
            get
            {
                object value;
                values.TryGetValue(property, out value);
                return value;
            }
        }

        public override IMessage Invoke(IMessage message)
        {
            var call = (IMethodCallMessage)message;
            var method = (MethodInfo)call.MethodBase;
            var args = call.Args;
            object result;
            Func<FakeHardware, object[], object> handler;
            if (handlers.TryGetValue(method.DeclaringType.Name + "." + method.Name, out handler))
                result = handler(this, args);
            else if (method.Name.StartsWith("set_") || method.Name.StartsWith("add_"))
                result = Store(method.Name.Substring(4), args[args.Length - 1]);
            else
                result = Default(method, args);
            return new ReturnMessage(result, args, args.Length, call.LogicalCallContext, call);
        }

        private object Store(string name, object value)
        {
            values[name] = value;
            return null;
        }

        private object Default(MethodInfo method, object[] args)
        {
            var name = method.Name.StartsWith("get_") ? method.Name.Substring(4) : method.Name;
            var key = name + string.Join(",", args.Select(a => Convert.ToString(a)).ToArray())
                      + string.Join(",", method.GetGenericArguments().Select(t => t.Name).ToArray());
            object value;
            if (values.TryGetValue(key, out value))
                return value;
            if (method.ReturnType.IsInterface)
                return values[key] = new FakeHardware(method.ReturnType, handlers).GetTransparentProxy();
            return method.ReturnType.IsValueType && method.ReturnType != typeof(void)
                ? Activator.CreateInstance(method.ReturnType)
                : null;
        }
    }
}
