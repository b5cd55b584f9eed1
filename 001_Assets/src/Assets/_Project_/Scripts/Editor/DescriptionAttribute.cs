/*
 * Class attribute carrying a text and categories. Because it is conditional on UNITY_EDITOR, its
 * uses are compiled only where that symbol is defined.
 */
using System;
using System.Diagnostics;

namespace Jallalio
{
    [Conditional("UNITY_EDITOR")]
    [AttributeUsage(AttributeTargets.Class)]
    public class DescriptionAttribute : Attribute
    {
        private string text = string.Empty;
        private string[] category;

        public DescriptionAttribute(string text, params string[] category)
        {
            this.text = text;
            this.category = category;
        }

        public string Text => text;
        public string[] Category => category;
    }
}
