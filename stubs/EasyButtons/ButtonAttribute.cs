// Stand-in for EasyButtons.ButtonAttribute (EasyButtons package): marks a method for an inspector button; no effect here.
using System;

namespace EasyButtons
{
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class ButtonAttribute : Attribute
    {
    }
}
