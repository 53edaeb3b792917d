#pragma warning disable 1591
#region ReSharper generated code

namespace My
{
    using global::System;
    using global::System.CodeDom.Compiler;
    using global::System.ComponentModel;
    using global::Microsoft.VisualBasic;
    using global::Microsoft.VisualBasic.CompilerServices;
    using global::Microsoft.VisualBasic.Devices;

    /// <summary>
    ///     Auto-generated class that provides computer-level methods and properties.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    [GeneratedCode("MyTemplate", "8.0.0.0")]
    internal class MyComputer : Computer
    {
        [System.Diagnostics.DebuggerHidden]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public MyComputer()
        {
        }
    }
}

#endregion
#pragma warning restore 1591
