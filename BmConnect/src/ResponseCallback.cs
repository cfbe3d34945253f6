/// <summary>
/// Called with the reply to one relay request.
/// </summary>
internal delegate void ResponseCallback(object sender, ReplyEventArgs e);
