/*
 * One pending program launch. The constructor resolves the command line and computes the start
 * time; Start launches the process and then calls Stop.
 */
using System;
using System.Diagnostics;

using BosMon;
using BosMon.Data.Telegrams;
using BosMon.Data.Variables;
using BosMon.Log;
using BosMon.Utils;

using TelegramsEvents.Prefs;
using TelegramsEvents.Utils;

namespace TelegramsEvents.Actions
{
    class ExecItem : AlarmEventItem
    {
        private ExecSettings m_settings;
        private string m_arguments;
        private string m_command;

		public Boolean ExecConcurrent
		{
			get
			{
				return m_settings.ExecConcurrent;
			}
		}

        public ExecItem(int id, ITelegram telegram, IVariablesCollection variables,  ExecSettings settings)
        {
            m_settings = settings;
            m_id = id;

            // Variables are replaced before splitting. Element 0 becomes the program and element 1
            // its argument string.
            String[] args = Helper.SplitCommandLine(variables.ReplaceVariables(settings.ExecFilename));
			m_command = args[0];
			m_arguments = args[1];
            
            // ExecDelay is multiplied by 10,000 ticks of 100 ns, i.e. treated as milliseconds. A
            // delay of 500 gives 5,000,000 ticks, half a second after construction.
            StartTime = (settings.ExecDelay * 10L * 1000L) + DateTime.Now.Ticks;
        }

        public override void Start()
        {
			base.Start();
			
            try
            {
                ProcessStartInfo processStartInfo = new ProcessStartInfo(m_command, m_arguments);

                if (m_settings.ExecHidden)
                    processStartInfo.WindowStyle = ProcessWindowStyle.Hidden;

                Process proc = Process.Start(processStartInfo);
            }
            finally
            {
                // Stop runs in finally, so it also runs when Process.Start throws. The exception
                // still reaches the caller, which holds the list lock.
                Stop();
            }
        }
    }
}
