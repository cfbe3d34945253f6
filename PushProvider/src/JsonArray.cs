using System.CodeDom.Compiler;
using System.Diagnostics.CodeAnalysis;
using System.Collections.Generic;
using System.ComponentModel;

[GeneratedCode("simple-json", "1.0.0")]
[EditorBrowsable( EditorBrowsableState.Never)]
internal sealed class JsonArray: List<object>
{
   #region Methods
   public override string ToString()
   {
      return JsonWriter.uu( (object) this) ?? string.Empty;
   }
   #endregion Methods
}
