/// <summary>A job kept aside until it expires.</summary>
internal interface IExpirable {
}
