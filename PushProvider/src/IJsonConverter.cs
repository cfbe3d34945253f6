using System;
using System.Reflection.Emit;

[System.CodeDom.Compiler.GeneratedCode("simple-json", "1.0.0")]
internal interface IJsonConverter
{
   bool TryDeserialize( object value, out object result);
   object Deserialize( object value,  System.Type type);
}
