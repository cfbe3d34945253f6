/// <exclude />
internal sealed class StatusRecord : DeviceDescriptor
{
  /// <summary>
  /// These are plain mutable fields with no validation, and every property reads and writes them
  /// directly.
  /// </summary>
  private int id;
  private string label;
  private object payload;
  private object context;

  public int Id
  {
    get
    {
      return id;
    }
    set
    {
      id = value;
    }
  }

  public string Label
  {
    get
    {
      return label;
    }
    set
    {
      label = value;
    }
  }

  public object Payload
  {
    get
    {
      return payload;
    }
    set
    {
      payload = value;
    }
  }

  public object Context
  {
    get
    {
      return context;
    }
    set
    {
      context = value;
    }
  }

  public override string ToString()
  {
    // Label may be null, since string concatenation treats null as empty, but Payload and Context
    // must be set, as ToString is called on each of them.
    return LiteralStore.ahk(-1923395240) + Id.ToString() + LiteralStore.ahk(-1923395441) + Label + LiteralStore.ahk(-1923395433) + Payload.ToString() + LiteralStore.ahk(-1923395246) + Context.ToString();
  }
}
