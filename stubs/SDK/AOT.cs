// Stand-in for Mono's AOT attributes (AOT): marks a static method that native code calls back through the given delegate type.
using System;

namespace AOT
{
    [AttributeUsage(AttributeTargets.Method)]
    public class MonoPInvokeCallbackAttribute : Attribute
    {
        // Only an AOT compiler reads the delegate type; nothing here needs it.
        public MonoPInvokeCallbackAttribute(Type delegateType)
        {
        }
    }
}
