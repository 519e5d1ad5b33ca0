using System;
using System.Globalization;
using System.Resources;

namespace ZenveNo.Logic.Tools
{
    /// <summary>
    /// Wraps an enum value for display: ToString gives the resource string named
    /// &lt;Enum&gt;_&lt;Member&gt; from the resource manager set for the enum, else the member name.
    /// </summary>
    public class EnumWrapper<T> where T : struct
    {
        private static ResourceManager resourceManager;

        private readonly T value;

        public EnumWrapper(T value)
        {
            this.value = value;
        }

        public T Value
        {
            get { return value; }
        }

        public static void SetResourceManager(ResourceManager manager)
        {
            resourceManager = manager;
        }

        public static explicit operator T(EnumWrapper<T> wrapper)
        {
            return wrapper.value;
        }

        public override string ToString()
        {
            string name = value.ToString();
            if (resourceManager != null)
            {
                string text = resourceManager.GetString(typeof(T).Name + "_" + name, CultureInfo.CurrentUICulture);
                if (text != null)
                    return text;
            }
            return name;
        }

        public override bool Equals(object obj)
        {
            // A wrapper equals its value too, so a list of wrappers finds the item for a value.
            EnumWrapper<T> other = obj as EnumWrapper<T>;
            return other != null ? other.value.Equals(value) : value.Equals(obj);
        }

        public override int GetHashCode()
        {
            return value.GetHashCode();
        }
    }
}
