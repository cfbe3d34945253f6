// Stand-in for the host program (the original is missing): the telegram event processor no part provides.
using System;

using BosMon.Data;
using BosMon.Data.Processors;

namespace StandInHost {
	/// <summary>Hands each new telegram to the pre, main and post handlers, in that order.</summary>
	public class TelegramEventProcessor : ITelegramEventProcessor {
		private readonly HostApplication m_host;

		public TelegramEventProcessor(HostApplication host, string name) {
			m_host = host;
			Name = name;
		}

		public string Name { get; private set; }
		public ITelegramInputProviderCollection Provider { get; } = new TelegramInputProviderCollection();
		public ITelegramSourceCollection Sources { get; } = new TelegramSourceCollection();

		public event TelegramEventHandler TelegramPreEvent;
		public event TelegramEventHandler TelegramEvent;
		public event TelegramEventHandler TelegramPostEvent;

		public void NewEvent(object sender, TelegramEventArgs e) {
			Raise(TelegramPreEvent, sender, e);
			Raise(TelegramEvent, sender, e);
			Raise(TelegramPostEvent, sender, e);
		}

		/// <summary>Calls each handler; one plug-in's failure is reported and does not keep the telegram from the others.</summary>
		private void Raise(TelegramEventHandler handlers, object sender, TelegramEventArgs e) {
			foreach (TelegramEventHandler handler in handlers?.GetInvocationList() ?? new Delegate[0]) {
				try {
					handler(sender, e);
				} catch (Exception ex) {
					m_host.AddMessage(BosMon.Utils.MessageType.Error, handler.Method.DeclaringType + ": " + ex.Message);
				}
			}
		}

		public long GetUniqueTimestamp() {
			return m_host.GetUniqueTimestamp();
		}

		public void Dispose() {
		}
	}
}
