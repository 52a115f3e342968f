// Stand-in for the NaughtyAttributes package's inspector attributes: they only mark fields and methods for the
// editor's inspector, so here they carry their arguments and do nothing.
using System;

namespace NaughtyAttributes
{
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class BoxGroupAttribute : Attribute
    {
        public string Name { get; private set; }

        public BoxGroupAttribute(string name = "")
        {
            Name = name;
        }
    }

    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Method, AllowMultiple = true)]
    public class ShowIfAttribute : Attribute
    {
        public string Condition { get; private set; }

        public ShowIfAttribute(string condition)
        {
            Condition = condition;
        }
    }

    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Method, AllowMultiple = true)]
    public class HideIfAttribute : Attribute
    {
        public string Condition { get; private set; }

        public HideIfAttribute(string condition)
        {
            Condition = condition;
        }
    }

    [AttributeUsage(AttributeTargets.Method)]
    public class ButtonAttribute : Attribute
    {
        public string Text { get; private set; }

        public ButtonAttribute(string text = null)
        {
            Text = text;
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
