/*
 * Callback signature that takes one key string and one value string.
 */
using System.Reflection.Emit;


internal delegate void StringPairHandler( string key, string value);
