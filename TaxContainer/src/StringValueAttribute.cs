using System;

namespace Intuit.Dalvevik.Wte.TaxContainer
{
    /// <summary>
    /// Tags an enum member with the path string that names its document or relationship kind.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class StringValueAttribute : Attribute
    {
        public StringValueAttribute(string value)
        {
            StringValue = value;
        }

        public string StringValue { get; private set; }
    }
}
