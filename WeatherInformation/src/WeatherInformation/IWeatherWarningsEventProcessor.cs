/*
 * Disposable event processor that holds weather warnings, lets callers add or remove them under an
 * action, and exposes WarningsModifiedEvent.
 */
using System;

namespace WeatherInformation
{
    public interface IWeatherWarningsEventProcessor : BosMon.Data.Processors.IEventProcessor, IDisposable
    {
        event EventHandler<WeatherWarningsModifiedEventArgs> WarningsModifiedEvent;

        IWeatherWarning[] GetWarnings();

        void Add(WeatherWarningsModifiedAction action, IWeatherWarning[] warnings);

        void Remove(WeatherWarningsModifiedAction action, IWeatherWarning[] warnings);
    }
}
