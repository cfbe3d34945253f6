/*
 * Event callback signature that delivers a sender and a received SdsTelegram.
 */
namespace TetraInput.Communication;

public delegate void MessageReceivedEventHandler(object sender, BosMon.Data.Telegrams.SdsTelegram telegram);
