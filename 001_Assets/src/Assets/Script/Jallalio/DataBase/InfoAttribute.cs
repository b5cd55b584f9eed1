// The attribute that tags each BGMType value with its cue sheet's type, string and file name.
using System;

namespace Jallalio
{
    [AttributeUsage(AttributeTargets.Field)]
    public class InfoAttribute : Attribute
    {
        public Type Type { get; set; }
        public string String { get; set; }
        public string FileName { get; set; }
    }
}
