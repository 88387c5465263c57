// Stand-in for Beebyte's obfuscator attributes (Beebyte.Obfuscator): markers the obfuscator reads at build time; nothing is renamed here.
using System;

namespace Beebyte.Obfuscator
{
    [AttributeUsage(AttributeTargets.All, AllowMultiple = false, Inherited = false)]
    public class SkipRenameAttribute : Attribute
    {
    }
}
