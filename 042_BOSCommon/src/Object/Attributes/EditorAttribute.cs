using System;

namespace BOSCommon.Object.Attributes
{
    /// <summary>
    /// Names the configurator editor that edits values of the marked type.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct, AllowMultiple = false, Inherited = true)]
    public class EditorAttribute : Attribute
    {
        public EditorAttribute(string editor)
        {
            Editor = editor;
        }

        /// <summary>Type name of the editor ("Namespace.Type" or "Namespace.Type, Assembly").</summary>
        public string Editor { get; }
    }
}
