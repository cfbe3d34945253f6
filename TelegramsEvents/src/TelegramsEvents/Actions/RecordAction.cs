/*
 * Records audio from the host's wave event processor into PCM WAV files for alarm events.
 * WaveRecordEventList keeps pending and running WaveRecordItems under a lock on its inner list.
 * Add starts an item at once when its start time has passed, and RecheckStatus starts delayed
 * items, stops those past their stop time and removes stopped ones. The wave listener is
 * subscribed when the first item starts and unsubscribed when the list empties. Each packet is
 * reduced to one channel and appended to every running item whose channel matches the packet
 * source. A WaveRecordItem writes a RIFF header on start, appends sample bytes, patches the size
 * fields on stop and can run commands before and after.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using System.Diagnostics;
using BosMon.Data.Processors;
using BosMon.Data.Telegrams;
using BosMon.Data.Variables;
using BosMon.Exceptions;
using BosMon.Prefs;
using TelegramsEvents.Gui;
using TelegramsEvents.Prefs;
using TelegramsEvents.Properties;
using TelegramsEvents.Utils;


namespace TelegramsEvents.Actions
{
    // WaveRecordEventLists hold all "recording" events
    internal class WaveRecordEventList : AlarmEventList<WaveRecordItem>
    {
        private RecordActionProvider m_parent;
        private IWaveEventProcessor m_waveEventProcessor;
        private bool m_waveListenerRegistered = false;

        public WaveRecordEventList(RecordActionProvider parent)
        {
            m_parent = parent;
            // The processor is looked up by name once; all wave data for every item in this list
            // arrives through its WaveEvent.
            m_waveEventProcessor =
                BosMon.Instance.Host.GetEventProcessor<IWaveEventProcessor>("WaveEventProcessor");
        }

        /// <summary>
        /// The flag keeps the handler from being subscribed twice, which would deliver every packet
        /// twice and append it twice to each file.
        /// </summary>
        private void RegisterWaveEventListener()
        {
            if (!m_waveListenerRegistered)
            {
                Debug.WriteLine(
                    "WaveRecordEventList::RegisterWaveEventListener() Registering Listener.");
                m_waveEventProcessor.WaveEvent += OnNewWave;
                m_waveListenerRegistered = true;
            }
        }

        /// <summary>
        /// Called when the list becomes empty, so no packets are processed while nothing records.
        /// </summary>
        private void UnregisterWaveEventListener()
        {
            if (m_waveListenerRegistered)
            {
                Debug.WriteLine("WaveRecordEventList::UnregisterWaveEventListener() Unregistering Listener.");
                m_waveListenerRegistered = false;
                m_waveEventProcessor.WaveEvent -= OnNewWave;
            }
        }

        /// <summary>
        /// Returns the bytes of a single channel. Mono packets pass through unchanged; otherwise
        /// the samples of wavePacket.Channel are picked out of the interleaved frames. For 16-bit
        /// stereo blockSize is 2*2 = 4 and channel 1 starts at byte 2, so a 4000-byte packet yields
        /// 2000 bytes taken from bytes 2-3, 6-7 and so on.
        /// </summary>
        private byte[] GetDataFromWavePacket(BosMon.Data.WavePacket wavePacket, out int length)
        {
            if (wavePacket.NumChannels == 1)
            {
                length = wavePacket.Length;
                return wavePacket.Data;
            }
            else
            {
                int blockSize = (wavePacket.BitsPerSample / 8) * wavePacket.NumChannels;

                // The result holds one channel's share of the packet: Length divided by the
                // channel count.
                byte[] res = new byte[wavePacket.Length / wavePacket.NumChannels];
                int j = 0;
                // The start offset selects the wanted channel inside the first frame, and each
                // step moves one whole frame forward.
                for (int i=wavePacket.Channel * wavePacket.BitsPerSample/8; i < wavePacket.Length; i += blockSize)
                {
                    if (wavePacket.BitsPerSample == 16)
                    {
                        res[j++] = wavePacket.Data[i];
                        res[j++] = wavePacket.Data[i+1];
                    }
                    else if (wavePacket.BitsPerSample == 8)
                    {
                        res[j++] = wavePacket.Data[i];
                    }
                }
                length = res.Length;
                return res;
            }
        }

        /// <summary>
        /// Runs on the wave processor's event. The lock keeps Add, Remove and RecheckStatus from
        /// changing the list while the packet is written.
        /// </summary>
        private void OnNewWave(object sender, BosMon.Data.WaveEventArgs e)
        {
            byte[] dataToWrite = null;
            int lengthToWrite = 0;
            lock (m_innerList)
            {
                foreach (var item in m_innerList)
                {
                    // Only running items that record the packet's source channel receive data. The
                    // channel extraction is done at most once per packet and the same buffer is
                    // shared by all matching items.
                    if (item.IsStarted && !item.IsStopped && item.ChanId == e.Source.Id)
                    {
                        // Rearrange the data according to the configured channel
                        if (dataToWrite == null)
                            dataToWrite = GetDataFromWavePacket(e.Packet, out lengthToWrite);

                        // A write failure stops only the affected item and reports it; other items
                        // keep recording. An exception from Stop itself is swallowed so the report
                        // still goes out.
                        try
                        {
                            Debug.WriteLine("Appending " + dataToWrite.Length + " Bytes to \"" + item.Filename +
                                            "\" (samplingTime: " + e.Packet.SamplingTime + ", chanId: " + item.ChanId + ")");
                            item.AppendData(dataToWrite, lengthToWrite);
                        }
                        catch (Exception exc)
                        {

                            try
                            {
                                item.Stop();
                            }
                            catch (Exception)
                            {
                                //ignored
                            }

                            BosMon.Instance.Host.ProtocolMessage("Aufnahme in Datei \"" +
                                                                 item.Filename + "\" abgebrochen:" + exc.Message);
                        }
                    }
                }
            }
        }
        
        /// <summary>
        /// Items are unique by Id, so adding a second item with an Id already present does nothing.
        /// Extending a running recording is done through Retrigger, which moves its stop time.
        /// </summary>
        public override void Add(WaveRecordItem item)
        {
            lock (m_innerList)
            {
                if (Exists(item.Id))
                {
                    Debug.WriteLine(
                        "WaveRecordEventList::Add() Not adding because one item of same ID already present.");
                    return;
                }

                base.Add(item);
                // Start recording immediately if no delay configured
                if (DateTime.Now.Ticks >= item.StartTime)
                {
                    // With no delay the start time already lies in the past, so the listener is
                    // subscribed and recording starts now; otherwise RecheckStatus starts the item
                    // once its start time is reached. A start failure is only reported.
                    RegisterWaveEventListener();
                    BosMon.Instance.Host.ProtocolMessage("Aufnahme in Datei \"" + item.Filename +
                                                         "\" gestartet.");
                    try
                    {
                        item.Start();
                    }
                    catch (Exception exc)
                    {
                        BosMon.Instance.Host.ProtocolMessage("Aufnahme in Datei \"" +
                                                             item.Filename + "\" abgebrochen:" + exc.Message);
                    }
                }
            }
        }

        /// <summary>
        /// Removes the given instance, reports the end and stops it, which closes the file and may
        /// run the post-trigger command.
        /// </summary>
        public override void Remove(WaveRecordItem item)
        {
            lock (m_innerList)
            {
                for (int i = 0; i < m_innerList.Count; i++)
                {
                    var item2 = m_innerList[i];
                    if (item2 == item)
                    {
                        base.Remove(item);
                        BosMon.Instance.Host.ProtocolMessage("Aufnahme in Datei \"" + item.Filename +
                                                             "\" beendet.");
                        item2.Stop();
                    }
                }

                // Remove the wave event listener if no more items in list
                if (m_innerList.Count == 0)
                    UnregisterWaveEventListener();
            }
        }
        /// <summary>
        /// Same as the instance overload, but matches items by Id.
        /// </summary>
        public override void Remove(int id)
        {
            lock (m_innerList)
            {
                for (int i = 0; i < m_innerList.Count; i++)
                {
                    var item = m_innerList[i];
                    if (item.Id == id)
                    {
                        base.Remove(id);
                        BosMon.Instance.Host.ProtocolMessage("Aufnahme in Datei \"" + item.Filename +
                                                             "\" beendet.");
                        item.Stop();
                    }
                }

                // Remove the wave event listener if no more items in list
                if (m_innerList.Count == 0)
                    UnregisterWaveEventListener();
            }
        }

        /// <summary>
        /// Moves the item's stop time forward; the new end is computed in WaveRecordItem.Retrigger.
        /// </summary>
        public void Retrigger(WaveRecordItem item)
        {
            BosMon.Instance.Host.ProtocolMessage("Aufnahme in Datei \"" + item.Filename +
                                                 "\" verlängert.");
            item.Retrigger();
        }

        public override bool Exists(int id)
        {
            lock (m_innerList)
            {
                foreach (WaveRecordItem item in m_innerList)
                {
                    if (item != null && item.Id == id)
                    {
                        return true;
                    }
                }
                return false;
            }
        }
        /// <summary>
        /// Walks the list once per call and drives each item through its time-based life: start
        /// when StartTime is reached, stop when StopTime is reached, and drop it once stopped.
        /// Returns the number of items still pending or recording.
        /// </summary>
        public override int RecheckStatus()
        {
            long dtNow = DateTime.Now.Ticks;
            // remove finished
            lock (m_innerList)
            {
                for (int i = 0; i < m_innerList.Count; i++)
                {
                    var item = m_innerList[i];
                    // begin
                    if (!item.IsStarted && dtNow >= item.StartTime)
                    {
                        // Register wave listener if not already done
                        if (!m_waveListenerRegistered)
                            RegisterWaveEventListener();
                        // The listener is subscribed before the first delayed item starts, so that
                        // item receives packets from its first moment.
                        BosMon.Instance.Host.ProtocolMessage("Aufnahme in Datei \"" + item.Filename +
                                                             "\" gestartet.");
                        try
                        {
                            item.Start();
                        }
                        catch (Exception exc)
                        {
                            BosMon.Instance.Host.ProtocolMessage("Aufnahme in Datei \"" +
                                                                 item.Filename + "\" abgebrochen:" + exc.Message);
                        }
                    }

                    // end
                    long diff = dtNow - item.StopTime;
                    // diff becomes zero or positive once StopTime is reached, since both are
                    // DateTime ticks.
                    if (diff >= 0)
                    {
                        BosMon.Instance.Host.ProtocolMessage("Aufnahme in Datei \"" + item.Filename +
                                                             "\" beendet.");
                        item.Stop();
                    }

                    // removal
                    if (item.IsStopped)
                    {
                        // Decrementing i compensates for the shift caused by RemoveAt, so the item
                        // that moved into this index is not skipped.
                        m_innerList.RemoveAt(i--);
                        // Remove the wave event listener if no more items in list
                        if (m_innerList.Count == 0)
                            UnregisterWaveEventListener();
                    }
                }
                // Zero means nothing is pending or recording and the wave listener is
                // unsubscribed.
                return m_innerList.Count;
            }
        }
    }

    // One WaveRecordItem holds all data >currently recording one wave file<
    internal class WaveRecordItem : AlarmEventItem
    {

        /// <summary>
        /// Stop time in DateTime ticks, the same unit as StartTime.
        /// </summary>
        private long m_stopTime;

        private RecordSettings m_settings;
        private string m_filename;

        // Channel to record (-1 is all channels)
        public int ChanId
        {
            // Before recording starts the configured channel is reported. Once started, the
            // channel captured by Open is used, so a later settings change does not redirect a
            // running recording.
            get
            {
                if (IsStarted)
                    return m_chanId;
                return m_settings.RecordChanId;
            }
        }

        public string Filename
        {
            get { return m_filename; }
        }

        // Timestamp of event end
        public long StopTime
        {
            get { return m_stopTime; }
            private set { m_stopTime = value; }
        }

        /// <summary>
        /// Set by Open and reset to null by Close; null means no file is open.
        /// </summary>
        System.IO.BinaryWriter m_writer = null;
        String m_preTriggerCommand;
        String m_postTriggerCommand;
        /// <summary>
        /// Counts bytes appended to the data chunk; FinishRiff writes it into both header size
        /// fields.
        /// </summary>
        int m_numSamples = 0;
        int m_chanId = -1;
        /// <summary>
        /// Cleared first in Close, so AppendData stops writing before the writer is disposed.
        /// </summary>
        bool m_isOpen = false;


        /// <summary>
        /// Variables in the file name and both commands are expanded once, at creation, so each
        /// item keeps fixed paths. Times are DateTime ticks: milliseconds times 10 * 1000. With
        /// RecordDelay 2000 and RecordDuration 30000, recording starts 2 s after creation and stops
        /// 32.5 s after it, the extra 500 ms included.
        /// </summary>
        public WaveRecordItem(int id, IVariablesCollection variables, ITelegram telegram, RecordSettings settings)
            : base()
        {
            if (variables == null || settings == null)
                throw new BosMonArgumentNullException();

            m_settings = settings;
            m_id = id;
            m_filename = variables.ReplaceVariables(settings.RecordFilename);
            m_preTriggerCommand = variables.ReplaceVariables(settings.PreTriggerCmd);
            m_postTriggerCommand = variables.ReplaceVariables(settings.PostTriggerCmd);
            long dtNow = DateTime.Now.Ticks;
            StartTime = settings.RecordDelay * 10L * 1000L + dtNow;
            long timespan = (m_settings.RecordDelay + m_settings.RecordDuration + 500L) * 10L * 1000L;
            StopTime = timespan + dtNow;
        }

        /// <summary>
        /// Pushes StopTime from now. After the start it becomes RecordDuration plus 500 ms; before
        /// the start it becomes delay, duration and 500 ms, so the full duration still follows the
        /// start. StartTime is not changed. With duration 30000, a retrigger while recording ends
        /// 30.5 s after the call.
        /// </summary>
        public void Retrigger()
        {
            long dtNow = DateTime.Now.Ticks;
            long timespan;
            if (dtNow >= StartTime)
            {
                timespan = (m_settings.RecordDuration + 500L) * 10L * 1000L;
            }
            else
            {
                timespan = (m_settings.RecordDelay + m_settings.RecordDuration + 500L) * 10L * 1000L;
            }

            StopTime = timespan + dtNow;
        }

        /// <summary>
        /// Runs at most once. The base start comes first, then the optional pre-trigger command,
        /// then the file is opened. If any step throws, the item is stopped and the file closed
        /// before the exception propagates, so no writer is left open.
        /// </summary>
        public override void Start()
        {
            if (!IsStarted && !IsStopped)
            {
                try
                {
                    base.Start();
                    // With PreTriggerWait set, the command must finish before the file is created.
                    if (m_settings.PreTriggerEnabled)
                        Execute(m_preTriggerCommand, m_settings.PreTriggerInBackgound,
                                                 m_settings.PreTriggerWait);
                    Open();
                }
                catch (Exception exc)
                {
                    base.Stop();
                    Close();
                    throw exc;
                }
            }
        }

        /// <summary>
        /// The file is closed and its header sizes are written before the post-trigger command
        /// runs, so the command finds the finished WAV file.
        /// </summary>
        public override void Stop()
        {
            if (!IsStopped)
            {
                base.Stop();
                Close();
                if (m_settings.PostTriggerEnabled)
                    Execute(m_postTriggerCommand, m_settings.PostTriggerInBackgound,
                            m_settings.PostTriggerWait);
            }
        }

        /// <summary>
        /// Data arriving before Open or after Close is dropped, as are null or zero-length buffers.
        /// </summary>
        public void AppendData(byte[] data, int length)
        {
            if (m_isOpen)
            {
                if (data == null || length == 0)
                    return;
                m_writer.Write(data, 0, length);
                m_numSamples += length;
            }
        }


        /// <summary>
        /// The command line is split into program and arguments. Background mode hides the window,
        /// and waitForExit blocks the calling thread until the process ends.
        /// </summary>
        private void Execute(string cmdLine, bool inBackground, bool waitForExit)
        {
            var progAndArgs = Helper.SplitCommandLine(cmdLine);
            string prog = progAndArgs[0];
            string args = progAndArgs[1];

            ProcessStartInfo psi = new ProcessStartInfo(prog, args);
            if (inBackground) psi.WindowStyle = ProcessWindowStyle.Hidden;
            Process process = Process.Start(psi);
            if (waitForExit) process.WaitForExit();
        }

        /// <summary>
        /// FinishRiff runs in try/finally, so the writer is closed and cleared even if patching the
        /// header fails. The null reset makes further calls do nothing.
        /// </summary>
        private void Close()
        {
            m_isOpen = false;
            if (m_writer != null)
            {
                try
                {
                    FinishRiff();
                }
                finally
                {
                    try
                    {
                        m_writer.Close();
                    }
                    catch (Exception)
                    {
                        // ignored
                    }

                    m_writer = null;
                }
            }
        }

        /// <summary>
        /// Writes a 44-byte PCM header with both size fields zero; FinishRiff fills them in later.
        /// For 22050 Hz, 16-bit mono, BlockAlign is 2 and byteSec is 2 * 22050 = 44100.
        /// </summary>
        private void CreateRIFF(int sampleRate, short bitPerSample, short channels)
        {
            if (m_writer == null)
                return;
            //  little endian: least significant byte comes first
            short BlockAlign = (short)((channels * bitPerSample) / 8);
            int byteSec = BlockAlign * sampleRate;
            char[] chunkID = new char[4] { 'R', 'I', 'F', 'F' };//RIFF
            char[] riffType = new char[4] { 'W', 'A', 'V', 'E' };//RIFF-Type
            char[] fmtID = new char[4] { 'f', 'm', 't', ' ' };//fmt-Chunk, space is important
            char[] dataID = new char[4] { 'd', 'a', 't', 'a' };//data-Chunk
            short AudioFormat = 1;//PCM
            int ChanSize = 16;//Bei PCM.. 
            int ChunkIDSize = 0;//the ChunkIDSize we write on close
            short ChanMode = 0;//result from bits per sample, and Channels
            // ChanMode is the value written into the block-align slot, the bytes per frame: 1 for
            // 8-bit mono, 2 for 8-bit stereo or 16-bit mono, and 4 for 16-bit stereo.
            if (8 == bitPerSample && 1 == channels) ChanMode = 1;
            else if ((8 == bitPerSample && 2 == channels) || (16 == bitPerSample && 1 == channels)) ChanMode = 2;
            else if (16 == bitPerSample && 2 == channels) ChanMode = 4;

            // Each four-character tag takes four bytes in the writer's default UTF-8 encoding. The
            // write order gives the offsets: RIFF at 0, RIFF size at 4, WAVE at 8, fmt at 12, its
            // size at 16, format fields from 20 to 35, data at 36 and the data size at 40.
            m_writer.Write(chunkID);
            m_writer.Write(ChunkIDSize);
            m_writer.Write(riffType);
            m_writer.Write(fmtID);
            m_writer.Write(ChanSize);

            m_writer.Write(AudioFormat);//+2
            m_writer.Write(channels);//+2
            m_writer.Write(sampleRate);//+4
            m_writer.Write(byteSec);//+4
            m_writer.Write(ChanMode);//+2
            m_writer.Write(bitPerSample);//+2
            m_writer.Write(dataID);
            m_writer.Write(0);
        }

        /// <summary>
        /// Example: 44100 data bytes give a RIFF size of 44136 and a data size of 44100.
        /// </summary>
        private void FinishRiff()
        {
            if (m_writer == null)
                return;

            //go to the position where we need to write the ChunkIDSize
            m_writer.Seek(4, SeekOrigin.Begin);
            //the header has a size of 44 (0x2c) and ChunkIDSize=filesize-8,
            //so we add 36 to the number of data bytes
            m_writer.Write(m_numSamples + 36);
            //now we go to the byte-pos where the DataChunkIDSize is in the header and write
            //how many bytes we have written as data chunk
            m_writer.Seek(40, SeekOrigin.Begin);
            m_writer.Write(m_numSamples);
        }


        /// <summary>
        /// FileMode.Create overwrites an existing file. The header always declares 22050 Hz, 16-bit
        /// mono, and the appended channel bytes are stored under that format. The channel used by
        /// ChanId is fixed here.
        /// </summary>
        private void Open()
        {
            FileStream fs = new FileStream(m_filename, FileMode.Create);
            m_chanId = m_settings.RecordChanId;
            m_writer = new BinaryWriter(fs);
            CreateRIFF(22050, 16, 1);
            m_isOpen = true;
        }
    }
}
