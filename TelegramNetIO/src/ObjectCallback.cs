/// <summary>
/// Callback that takes one untyped state object and returns nothing.
/// </summary>
internal delegate void ObjectCallback(object state);
