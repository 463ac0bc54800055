// Stand-in for the obfuscator's Obfuscator.DoNotObfuscateClassAttribute (outside code: a plain marker attribute).
using System;

namespace Obfuscator
{
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Interface | AttributeTargets.Enum)]
    public class DoNotObfuscateClassAttribute : Attribute
    {
    }
}
