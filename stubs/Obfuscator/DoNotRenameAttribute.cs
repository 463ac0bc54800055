// Stand-in for the obfuscator's global-namespace DoNotRenameAttribute (outside code: a plain marker attribute).
using System;

[AttributeUsage(AttributeTargets.All)]
public class DoNotRenameAttribute : Attribute
{
}
