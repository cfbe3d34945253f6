using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using BosMon.Data;
using BosMon.Data.Processors;
using BosMon.Data.Telegrams;
using PelneNor;
using TelegramFilter.Filter;
using Xunit;

namespace Tests.P036_PelneNor {
	/// <summary>The aggregate source (GroupedTelegramSource) made through its provider, its slots on a ZVEI and an FMS decoder.</summary>
	public class AggregateSourceTests {
		private sealed class Setup : IDisposable {
			public WaveDemodController Controller = WaveDemodController.GetInstance();
			public ITelegramSource A, B;
			public GroupedTelegramSource Group;
			public List<ITelegram> Out = new List<ITelegram>();

			public Setup(GroupedTelegramSource.AGGREGATE_MODE mode, params SourceEntry[] slots) {
				Controller.GetWaveEventProcessor().Register(new DecodingTests.TestWaveSource());
				var zvei = (ZveiReceiver)Controller.GetNetworkProvider().CreateSettings();
				var fms = (ChannelSettings)Controller.GetWaveProvider().CreateSettings();
				zvei.SetDuration(7);
				fms.SetDuration(7);
				Controller.RefreshSources();
				A = zvei;
				B = fms;
				Group = (GroupedTelegramSource)Controller.GetSimulatorProvider().CreateSettings();
				slots[0].SetSourceId(A.Id);
				slots[1].SetSourceId(B.Id);
				Group.SetSourceSlots(slots);
				Group.SetAggregateMode(mode);
				Group.SourceStart();
				Controller.GetTelegramEventProcessor().TelegramEvent += (s, e) => { if (e.Telegram.SourceId == Group.Id) lock (Out) Out.Add(e.Telegram); };
			}

			public void Send(ITelegramSource from, string address) {
				Controller.GetTelegramEventProcessor().NewEvent(from, new TelegramEventArgs(new ZveiTelegram(1, address, 1u, from.Id, null), TelegramEventArgs.TelegramFlags.IsNew));
			}

			public string[] Addresses() { lock (Out) return Out.Select(t => t.Address).ToArray(); }

			/// <summary>Deletes the groups as the source list does (they leave the host's monitored sources).</summary>
			public void Dispose() {
				foreach (var g in Controller.GetTelegramEventProcessor().Sources.ToArray().OfType<GroupedTelegramSource>()) Controller.GetSimulatorProvider().DeleteSettings(g);
			}
		}

		private static SourceEntry Slot(FilterItem rule = null, int delaySeconds = 0) {
			var entry = new SourceEntry();
			if (rule != null) entry.GetFilters().Add(rule);
			entry.SetBaudRate(delaySeconds);
			return entry;
		}

		[Fact]
		public void AggregateForwardsTelegramsOfItsSlotsUnderItsOwnIdThroughEachSlotsFilter() {
			using (TestHost.Create(true))
			// a list of only hiding rules lets other telegrams pass; one showing rule holds back all it does not match
			using (var s = new Setup(GroupedTelegramSource.AGGREGATE_MODE.Aggregate, Slot(new PocsagFilterItem(false, "*", null, null, null)), Slot(new PocsagFilterItem(true, "*", null, null, null)))) {
				s.Send(s.A, "11111");
				s.Send(s.B, "22222");
				s.Send(s.A, "99999");
				Assert.Equal(new[] { "11111", "99999" }, s.Addresses());
				Assert.All(s.Out, t => Assert.Equal(0u, t.Flags & 1u));
			}
		}

		[Fact]
		public void RedundancyTakesALaterSlotOnlyWhileTheEarlierSourceIsDown() {
			using (TestHost.Create(true))
			using (var s = new Setup(GroupedTelegramSource.AGGREGATE_MODE.Aggregate, Slot(), Slot())) {
				var first = (GroupedTelegramSource)s.Controller.GetSimulatorProvider().CreateSettings();
				first.SetSourceSlots(new[] { Slot() });
				first.GetSourceSlots()[0].SetSourceId(s.A.Id);
				var redundant = (GroupedTelegramSource)s.Controller.GetSimulatorProvider().CreateSettings();
				redundant.SetSourceSlots(new[] { Slot(), Slot() });
				redundant.GetSourceSlots()[0].SetSourceId(first.Id);
				redundant.GetSourceSlots()[1].SetSourceId(s.B.Id);
				redundant.SetAggregateMode(GroupedTelegramSource.AGGREGATE_MODE.Redundancy);
				first.SourceStart();
				redundant.SourceStart();
				var got = new List<string>();
				s.Controller.GetTelegramEventProcessor().TelegramEvent += (o, e) => { if (e.Telegram.SourceId == redundant.Id) got.Add(e.Telegram.Address); };
				s.Send(s.B, "22222");
				s.Send(s.A, "11111");
				first.SourceStop();
				s.Send(s.B, "33333");
				Assert.Equal(new[] { "11111", "33333" }, got);
			}
		}

		[Fact]
		public void SlotDelayHoldsTelegramsBackAndStoppingDropsThem() {
			using (TestHost.Create(true))
			using (var s = new Setup(GroupedTelegramSource.AGGREGATE_MODE.Aggregate, Slot(null, 1), Slot())) {
				s.Send(s.A, "11111");
				Assert.Empty(s.Addresses());
				Thread.Sleep(1600);
				Assert.Equal(new[] { "11111" }, s.Addresses());
				s.Send(s.A, "22222");
				s.Group.SourceStop();
				Thread.Sleep(1600);
				Assert.Equal(new[] { "11111" }, s.Addresses());
			}
		}
	}
}
