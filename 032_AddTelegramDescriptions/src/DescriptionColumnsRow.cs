sealed class DescriptionColumnsRow : QuotedList
{
    /// <summary>
    /// The column getters assume enough parsed items; a shorter row throws on access.
    /// </summary>
    public string GetFirstColumn()
    {
        return this.Items[0];
    }

    public string GetSecondColumn()
    {
        return this.Items[1];
    }

    public string GetThirdColumn()
    {
        return this.Items[2];
    }

    public string GetFourthColumn()
    {
        return this.Items[3];
    }
}
