#pragma warning disable 1591
#region ReSharper generated code

namespace My
{
    using global::System;
    using global::System.CodeDom.Compiler;
    using global::System.ComponentModel;
    using global::Microsoft.VisualBasic;
    using global::Microsoft.VisualBasic.ApplicationServices;
    using global::Microsoft.VisualBasic.CompilerServices;

    /// <summary>
    ///     Auto-generated class that provides application-level properties and settings.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    [GeneratedCode("MyTemplate", "8.0.0.0")]
    internal class MyApplication : ConsoleApplicationBase
    {
    }
}

#endregion
#pragma warning restore 1591
