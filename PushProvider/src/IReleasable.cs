/*
 * Contract for objects that offer an explicit Release step.
 */
using System.Reflection.Emit;


internal interface IReleasable
{
   void Release();
}
