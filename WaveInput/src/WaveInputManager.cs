/*
 * Manages the capture tasks built from the configured frequency profiles, together with their
 * gauge graphs. The constructor stores the plugin, wraps its configuration storage, fetches the
 * event processor and monitored sources from the host, and registers a config page for the
 * frequency list panel before building tasks. CreateTasks groups profiles by name into
 * WaveChannelGroup tasks, StartTasks starts them, InitializeTasks pauses them, and DisposeTasks
 * disposes and clears them. Creating and disposing are skipped while any task is capturing, and
 * Dispose pauses and then disposes the tasks once.
 */
using System;
using System.Collections.Generic;
using BosMon.Data;
using BosMon.Data.Processors;
using BosMon.Exceptions;
using BosMon.Gui;
using BosMon.Plugins;
using BosMon.Utils;
using BosMon.Log;
using PelneNor;
using WaveInput;

internal sealed class WaveInputManager : IDisposable
{
    private WaveInputConfigurationStorage configuration;

    private IWaveEventProcessor eventProcessor;

    private IMonitoredSourceCollection monitoredSources;

    /// <summary>
    /// CreateTasks and DisposeTasks change this list only when no task is capturing.
    /// </summary>
    private List<ScanItem> tasks = new List<ScanItem>();

    private List<FrequencyEntry> frequencies = new List<FrequencyEntry>();

    private FrequencyListPanel frequencyListPanel;

    private bool disposed;

    private WaveInputPlugin plugin;

    public WaveInputManager(WaveInputPlugin plugin)
    {
        if (plugin == null)
        {
            throw new BosMonArgumentNullException();
        }

        this.plugin = plugin;

        configuration = new WaveInputConfigurationStorage(this.plugin.ConfigurationStorage);
        eventProcessor = this.plugin.PluginHost.GetEventProcessor<IWaveEventProcessor>(TextResources.GetText(1754064641));
        monitoredSources = this.plugin.PluginHost.GetMonitoredSources().Sources;
        frequencyListPanel = new FrequencyListPanel(this);
        this.plugin.PluginHost.RegisterConfigPage(TextResources.GetText(1754064374), TextResources.GetText(1754064870), frequencyListPanel);

        // A BosMonException here is shown to the user rather than thrown, so the manager is still
        // created with the groups that were built successfully.
        try
        {
            CreateTasks();
        }
        catch (BosMonException ex)
        {
            BosMonErrorBox.Show(ex);
        }
    }

    public WaveInputConfigurationStorage GetConfigurationStorage()
    {
        var manager = this;
        return manager.configuration;
    }

    public bool AnyTaskActive()
    {
        foreach (ScanItem task in tasks)
        {
            if (task.IsCapturing())
            {
                return true;
            }
        }

        return false;
    }

    public ScanItem[] GetTasks()
    {
        var manager = this;
        // Returns a new array, so callers can't change the internal list through it.
        return manager.tasks.ToArray();
    }

    public IWaveEventProcessor GetEventProcessor()
    {
        var manager = this;
        return manager.eventProcessor;
    }

    public IMonitoredSourceCollection GetMonitoredSources()
    {
        var manager = this;
        return manager.monitoredSources;
    }

    public IBosMonHost GetPluginHost()
    {
        var manager = this;
        return manager.plugin.PluginHost;
    }

    public void StartTasks()
    {
        ScanItem current;
        foreach (ScanItem task in tasks)
        {
            current = task;
            try
            {
                // A failing task doesn't stop the loop. It is reported, paused and marked as not
                // capturing, and the remaining tasks are still started.
                current.TryStart();
            }
            catch (Exception caught)
            {
                Exception error = caught;
                BosMonErrorBox.Show(TextResources.GetText(1754064884) + error.Message, TextResources.GetText(1754064862) + current + TextResources.GetText(1754064810));
                // Each cleanup step has its own try block, so a failure while pausing still lets
                // SetCapturing(false) run; these failures are only logged.
                try
                {
                    current.Pause();
                }
                catch (Exception stopError)
                {
                    BosMonLog.WriteLine(LogSeverity.Error, TextResources.GetText(1754064774), TextResources.GetText(1754064790), TextResources.GetText(1754064997) + stopError.Message);
                }
                try
                {
                    current.SetCapturing(false);
                }
                catch (Exception disableError)
                {
                    BosMonLog.WriteLine(LogSeverity.Error, TextResources.GetText(1754064774), TextResources.GetText(1754064790), TextResources.GetText(1754064966) + disableError.Message);
                }
            }
        }
    }

    public void InitializeTasks()
    {
        Exception lastError = null;
        ScanItem current;
        foreach (ScanItem task in tasks)
        {
            current = task;
            // Every task is paused even if an earlier one throws a BosMonException. Only the last
            // such exception is rethrown after the loop, and other exception types propagate at
            // once.
            try
            {
                current.Pause();
            }
            catch (BosMonException ex)
            {
                lastError = ex;
            }
        }

        if (lastError != null)
        {
            throw lastError;
        }
    }

    public void DisposeTasks()
    {
        Exception lastError = null;
        ScanItem current;
        // While any task is capturing, nothing is disposed and the list is kept.
        if (!AnyTaskActive())
        {
            foreach (ScanItem task in tasks)
            {
                current = task;
                try
                {
                    current.Dispose();
                }
                catch (BosMonException ex)
                {
                    lastError = ex;
                }
            }

            // The list is cleared even when some Dispose calls threw, so failed tasks are dropped
            // too.
            tasks.Clear();
        }

        if (lastError != null)
        {
            throw lastError;
        }
    }

    public void AddGaugeGraphs()
    {
        FrequencyEntry[] entries = configuration.GetProfiles();
        if (entries != null)
        {
            foreach (FrequencyEntry entry in entries)
            {
                // Only visible profiles get a gauge graph, whereas RemoveGaugeGraphs deletes the
                // graph for every profile id.
                if (entry.IsVisible())
                {
                    PelneNorPlugin.GetInstance().GetVisualisationHandler().AddGaugeGraph(entry.GetId());
                }
            }
        }
    }

    public void RemoveGaugeGraphs()
    {
        FrequencyEntry[] entries = configuration.GetProfiles();
        if (entries != null)
        {
            foreach (FrequencyEntry entry in entries)
            {
                PelneNorPlugin.GetInstance().GetVisualisationHandler().DeleteGaugeGraph(entry.GetId());
            }
        }
    }

    public void CreateTasks()
    {
        FrequencyEntry[] entries;
        int index, other;
        List<FrequencyEntry> group;
        Exception lastError = null;
        // Tasks are built only when none is capturing; otherwise this call does nothing.
        if (!AnyTaskActive())
        {
            entries = configuration.GetProfiles();
            if (entries != null)
            {
                for (index = 0; index < entries.Length; index++)
                {
                    if (entries[index] != null)
                    {
                        try
                        {
                            group = new List<FrequencyEntry>();
                            group.Add(entries[index]);
                            entries[index] = null;
                            // Later profiles with the same name join this group and are nulled so
                            // the outer loop skips them. For example, names A, B, A give two
                            // tasks: one with both A profiles and one with B.
                            for (other = index + 1; other < entries.Length; other++)
                            {
                                if (entries[other] != null && entries[other].GetName() == group[0].GetName())
                                {
                                    group.Add(entries[other]);
                                    entries[other] = null;
                                }
                            }

                            // A BosMonException from building one group is remembered while the
                            // remaining profiles are still grouped, and only the last one is
                            // rethrown.
                            ScanItem task = new WaveChannelGroup(this, group.ToArray());
                            tasks.Add(task);
                        }
                        catch (BosMonException ex)
                        {
                            lastError = ex;
                        }
                    }
                }
            }
        }

        if (lastError != null)
        {
            throw lastError;
        }
    }

    public void Dispose()
    {
        Dispose(true);
    }

    private void Dispose(bool disposing)
    {
        if (!disposed)
        {
            // Tasks are paused before they are disposed. Exceptions from either step are swallowed
            // so that disposal always reaches the flag below.
            if (disposing)
            {
                try
                {
                    var stopper = this;
                    stopper.InitializeTasks();
                }
                catch (Exception)
                {
                }

                try
                {
                    var disposer = this;
                    disposer.DisposeTasks();
                }
                catch (Exception)
                {
                }
            }

            // The flag is set even when disposing is false, so later calls do nothing.
            disposed = true;
        }
    }
}
