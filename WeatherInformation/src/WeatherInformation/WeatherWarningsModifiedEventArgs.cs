/*
 * Event data for a warnings change: the action and the affected warnings, both fixed at
 * construction since their setters are private.
 */
using System;

namespace WeatherInformation
{
    public class WeatherWarningsModifiedEventArgs : EventArgs
    {
        private WeatherWarningsModifiedAction _action;
        private IWeatherWarning[] _warnings;

        public WeatherWarningsModifiedEventArgs(WeatherWarningsModifiedAction action, IWeatherWarning[] warnings)
        {
            Action = action;
            Warnings = warnings;
        }

        public WeatherWarningsModifiedAction Action { get => _action; private set => _action = value; }

        public IWeatherWarning[] Warnings { get => _warnings; private set => _warnings = value; }
    }
}
