// Stand-in for the NaughtyAttributes package's inspector attributes: they only mark fields and methods for the
// editor's inspector, so here they do nothing.
using System;

namespace NaughtyAttributes
{
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class BoxGroupAttribute : Attribute
    {
        public BoxGroupAttribute(string name = "")
        {
        }
    }

    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Method, AllowMultiple = true)]
    public class ShowIfAttribute : Attribute
    {
        /// <summary>
        /// Only the one-condition form is here; the package also takes several conditions joined by
        /// an operator.
        /// </summary>
        public ShowIfAttribute(string condition)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Method, AllowMultiple = true)]
    public class HideIfAttribute : Attribute
    {
        public HideIfAttribute(string condition)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Method)]
    public class ButtonAttribute : Attribute
    {
        public ButtonAttribute(string text = null)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class ReadOnlyAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class ReorderableListAttribute : Attribute
    {
    }
}
