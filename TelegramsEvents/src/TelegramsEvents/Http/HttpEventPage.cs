/*
 * Serves telegram events to connected channel clients. Each EnqueueAction call serializes the
 * telegram separately for every open channel context, using that context's requested extensions.
 * It then puts the text on the context's transmit queue and wakes the context so it can send.
 * Serialization uses writers from the factory given at construction, and the factory's Name also
 * becomes the channel name.
 */
using BosMon.Data.Serialization;
using BosMon.Data.Telegrams;
using BosMon.Debug;
using BosMon.Web;
using HttpPages;
using HttpPages.Channels;
using HttpServer;
using System.Threading;
using TelegramsEvents.Prefs;



namespace TelegramsEvents.Http
{
    class HttpEventPage : HttpWsChannelPage<GenericChannelArguments>
    {
        IBosMonSerializationWriterFactory m_serializationWriterFactory;

        /// <summary>
        /// The factory's Name goes to the base as the channel name, and the lambda builds each
        /// connection's GenericChannelArguments from the value the base passes in.
        /// </summary>
        public HttpEventPage(string url, IBosMonSerializationWriterFactory serializationWriterFactory)
           : base(url, serializationWriterFactory.Name, (x) => new GenericChannelArguments(x))
        {
            m_serializationWriterFactory = serializationWriterFactory;
        }

        public void EnqueueAction(int id, string description, WebserverSettings settings, ITelegram telegram)
        {
            IBosMonSerializationWriter serializer = null;
            foreach (var context in ChannelContexts)
            {
                if (serializer == null) serializer = m_serializationWriterFactory.CreateInstance();

                // Each context is serialized separately because each may ask for different
                // extensions; with no open contexts the loop body never runs and nothing is
                // queued.
                string info = Serialize(context, telegram);
                context.TxQueue.Enqueue(info);
                // Wakeup comes after Enqueue so the woken sender already finds the new text in its
                // queue.
                context.Wakeup();
            }
        }

        /// <summary>
        /// Adds no checks of its own, so a request is not rejected at this step.
        /// </summary>
        protected override void CheckRequest(IBosMonHttpListenerContext context, CancellationToken ct)
        {
        }

        protected override string Serialize(IHttpChannelContext context, IBosMonSerializable data)
        {
            // The context's extension list decides both the extra fields written and the object
            // name passed to the writer.
            var additionalInfo = new TelegramSerializationAdditionalInfo(context.Arugments.Extensions);

            var serializer = m_serializationWriterFactory.CreateInstance();
            return serializer.Serialize(data, data.GetSerializedObjectName(additionalInfo), additionalInfo);
        }
    }
}
