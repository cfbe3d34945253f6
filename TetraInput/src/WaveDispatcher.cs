/*
 * Sends audio packets from the wave event processor to attached WavRecorder instances. Attach and
 * Detach change the handler list under a lock and replace the array rather than modifying it.
 * Because of that, OnWaveEvent iterates whatever array it reads without locking. The wave event
 * subscription is added on attach and dropped when the last recorder leaves.
 */
using System;
using BosMon.Data;
using BosMon.Data.Processors;

internal sealed class WaveDispatcher
{
	public void Attach(WavRecorder telIn)
	{
		lock (this.syncRoot)
		{
			WavRecorder[] handlers = this.Handlers;
			// Attaching a recorder that is already present does nothing.
			if (System.Array.IndexOf<WavRecorder>(handlers, telIn) < 0)
			{
				handlers = BosMon.Utils.ArrayEx.Merge<WavRecorder>(handlers, telIn);
				this.Subscribe();
				BosMon.Instance.Host.ProtocolMessage(StringTable.GetString2(444656801) + telIn.GetFilePath() + StringTable.GetString2(444656831));
				try
				{
					telIn.Complete();
					// The merged array is published only after Complete returns, so a recorder
					// whose Complete throws is never added.
					this.Handlers = handlers;
				}
				catch (System.Exception ex)
				{
					BosMon.Instance.Host.ProtocolMessage(StringTable.GetString2(444656801) + telIn.GetFilePath() + StringTable.GetString2(444656786) + ex.Message);
				}
			}
		}
	}

	public void Detach(WavRecorder telIn)
	{
		lock (this.syncRoot)
		{
			WavRecorder[] handlers = BosMon.Utils.ArrayEx.RemoveItem<WavRecorder>(this.Handlers, telIn);
			BosMon.Instance.Host.ProtocolMessage(StringTable.GetString2(444656801) + telIn.GetFilePath() + StringTable.GetString2(444656868));
			telIn.Abort();
			// When the last recorder is removed the event is dropped, and Subscribe adds it again
			// on the next Attach.
			if (handlers.Length == 0)
			{
				this.Unsubscribe();
			}
			this.Handlers = handlers;
		}
	}

	private void Subscribe()
	{
		// The flag keeps the handler from being registered twice.
		if (!this.isSubscribed)
		{
			BosMon.Instance.Host.GetEventProcessor<IWaveEventProcessor>(StringTable.GetString2(444661549)).WaveEvent += this.OnWaveEvent;
			this.isSubscribed = true;
		}
	}

	private void Unsubscribe()
	{
		if (this.isSubscribed)
		{
			BosMon.Instance.Host.GetEventProcessor<IWaveEventProcessor>(StringTable.GetString2(444661549)).WaveEvent -= this.OnWaveEvent;
			this.isSubscribed = false;
		}
	}

	private static byte[] ExtractChannel(WavePacket packet, out int length)
	{
		if (packet.NumChannels == 1)
		{
			length = packet.Length;
			// Mono packets hand back the packet's own buffer without copying.
			return packet.Data;
		}
		// Worked example for 16-bit stereo: frameSize is 2*2=4, and with Channel 1 the loop starts
		// at byte 2. It copies bytes 2–3, then 6–7, and so on. Depths other than 8 or 16 bits copy
		// nothing.
		int frameSize = packet.BitsPerSample / 8 * packet.NumChannels;
		byte[] channel = new byte[packet.Length / packet.NumChannels];
		int outIndex = 0;
		for (int i = packet.Channel * packet.BitsPerSample / 8; i < packet.Length; i += frameSize)
		{
			if (packet.BitsPerSample == 16)
			{
				channel[outIndex++] = packet.Data[i];
				channel[outIndex++] = packet.Data[i + 1];
			}
			else if (packet.BitsPerSample == 8)
			{
				channel[outIndex++] = packet.Data[i];
			}
		}
		length = channel.Length;
		return channel;
	}

	private void OnWaveEvent(object sender, WaveEventArgs e)
	{
		int length = 0;
		byte[] samples = null;
		foreach (WavRecorder recorder in this.Handlers)
		{
			if (recorder.IsCompleted() && !recorder.IsAborted() && recorder.Index == e.Source.Id)
			{
				// The channel is extracted lazily, at most once per event, and only if some
				// recorder matches the source.
				if (samples == null)
				{
					samples = WaveDispatcher.ExtractChannel(e.Packet, out length);
				}
				try
				{
					recorder.Write(samples, length);
				}
				catch (System.Exception ex)
				{
					// Exceptions from Abort are swallowed so the error still gets logged and later
					// recorders still receive data. An aborted recorder stays in Handlers but is
					// skipped by the IsAborted check.
					try
					{
						recorder.Abort();
					}
					catch (System.Exception)
					{
					}
					BosMon.Instance.Host.ProtocolMessage(StringTable.GetString2(444656801) + recorder.GetFilePath() + StringTable.GetString2(444656786) + ex.Message);
				}
			}
		}
	}

	private bool isSubscribed;

	private object syncRoot = new object();

	protected WavRecorder[] Handlers = new WavRecorder[0];
}
