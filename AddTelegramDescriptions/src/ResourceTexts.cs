/// <summary>
/// Fixed lowercase text values exposed as static readonly fields, which cannot be reassigned after
/// initialization; the sixth and seventh both hold "word".
/// </summary>
static class ResourceTexts
{
    public static readonly string ConstantTextOne = "none";
    public static readonly string ConstantTextTwo = "esd";
    public static readonly string ConstantTextThree = "state";
    public static readonly string ConstantTextFour = "text";
    public static readonly string ConstantTextFive = "word4";
    public static readonly string ConstantTextSix = "word";
    public static readonly string ConstantTextSeven = "word";
}
