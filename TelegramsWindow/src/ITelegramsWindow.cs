/// <summary>A telegram list window (TelegramsForm).</summary>
internal interface ITelegramsWindow
{
}
