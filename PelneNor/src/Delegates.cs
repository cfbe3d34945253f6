/*
 * Event delegate signatures; each takes a sender and an argument object.
 */
using System;

internal delegate void EventPayloadHandler(object sender, TelegramBatchArgs e);

internal delegate void ModuleEventHandler(object sender, TelegramEventArgs2 e);

internal delegate void NotifyEventHandler(object sender, EventArgs e);
