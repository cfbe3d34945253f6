using BosMon.Prefs;
using BosMon.Exceptions;

/// <summary>
/// <para>Specjalizowany wrapper dla <see cref="IBosMonConfigurationStorage"/>,
/// dośiarczający potrzebne zmienne za pomocą ich domyślnych wartości.</para>
/// </summary>
internal sealed class DisplaySettings : IBosMonConfigurationTemplate
{
    private IBosMonConfigurationStorage configStorage;

    private int popupTime;

    /// <summary>
    /// <para>Tworzy nowy wrapper typu <see cref="DisplaySettings"/>.</para>
    /// </summary>
    /// <param name="initStorage"><see cref="IBosMonConfigurationStorage"/> magazynujący</param>
    /// <exception cref="BosMonArgumentNullException">Gdy <paramref name="initStorage"/> jest nullem</exception>
    public DisplaySettings(IBosMonConfigurationStorage initStorage)
    {
        // Storage is required because both the template and the stored value come from it.
        if (initStorage == null) throw new BosMonArgumentNullException();
        this.configStorage = initStorage;
        // The template must be applied before reading, so POPUP_TIME already has its default of 30
        // when InitializeVariables runs.
        this.configStorage.ApplyTemplate(this);
        InitializeVariables();
    }

    /// <summary>
    /// <para>Zwraca <see cref="popupTime"/>.</para>
    /// </summary>
    public int GetDisplaySeconds() => this.popupTime;

    /// <summary>
    /// <para>Ustawia <see cref="popupTime"/>.</para>
    /// </summary>
    public void SetDisplaySeconds(int value)
    {
        // The new value is cached and persisted at once; it is not validated here, so zero or
        // negatives are stored as given.
        popupTime = value;
        configStorage.Write(FormStrings.POPUP_TIME, value);
    }

    private void InitializeVariables()
    {
        int tempPopupTime; // popupTime nie może mieć 0, sprawdźmy to...
        tempPopupTime = popupTime = configStorage.ReadInteger(FormStrings.POPUP_TIME);
        // Zero or negative stored values fall back to 30 in memory only; the stored value is left
        // unchanged.
        if (tempPopupTime <= 0) popupTime = 30;
    }

    /// <summary>
    /// <para>Właściwości domyślnych zmiennych logicznych systemu.</para>
    /// </summary>
    /// <seealso cref="TKeyVal"/>
    public TKeyVal<bool>[] BoolVariables => null;

    /// <summary>
    /// <para>Właściwości domyślnych liczb całkowitych użytych w systemie.</para>
    /// </summary>
    /// <seealso cref="TKeyVal"/>
    public TKeyVal<int>[] IntVariables =>
        new TKeyVal<int>[]
        {
            new TKeyVal<int>(FormStrings.POPUP_TIME, 30)
        };

    /// <summary>
    /// <para>Właściwości domyślnych liczb typu <see cref="long"/> użytych w systemie.</para>
    /// </summary>
    /// <seealso cref="TKeyVal"/>
    public TKeyVal<long>[] LongVariables => null;

    /// <summary>
    /// <para>Właściwości domyślnych ciągów znaków użytych w systemie.</para>
    /// </summary>
    /// <seealso cref="TKeyVal"/>
    public TKeyVal<string>[] StringVariables => null;

    /// <summary>
    /// <para>Właściwości domyślnych zmiennych sekcji użytych w systemie.</para>
    /// </summary>
    /// <seealso cref="TKeyVal"/>
    public TKeyVal<bool>[] Sections => null;
}
