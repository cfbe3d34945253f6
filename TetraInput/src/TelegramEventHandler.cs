/// <summary>
/// Callback signature that delivers a sender and a NumberPair to handlers.
/// </summary>
internal delegate void TelegramEventHandler(object sender, NumberPair pair);
