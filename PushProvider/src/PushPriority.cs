/*
 * Push priority levels stored as sbyte, from -2 up to 2, with Normal at 0.
 */
using System.Reflection.Emit;


internal enum PushPriority: sbyte
{
   VeryLow = -2,
   Moderate = -1,
   Normal = 0,
   High = 1,
   Emergency = 2
}
