// Stand-in for ABP's Volo.Abp.Data package, which NuGet does not serve here: only the attribute
// that names a context's connection string.
using System;

namespace Volo.Abp.Data
{
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Interface)]
    public class ConnectionStringNameAttribute : Attribute
    {
        public string Name { get; }

        public ConnectionStringNameAttribute(string name)
        {
            Name = name;
        }
    }
}
