using System.Collections.Generic;
using BosMon.Exceptions;

namespace BosMon.Console
{
    /// <summary>
    /// Base for a set of console commands: AddMethod registers a command with the host's console
    /// at once, UnregisterMethods removes all commands this instance added.
    /// </summary>
    public abstract class ConsoleBase
    {
        private readonly List<KeyValuePair<string, string>> m_methods = new List<KeyValuePair<string, string>>();

        public virtual void RegisterMethods()
        {
        }

        public virtual void UnregisterMethods()
        {
            IConsoleManager console = Instance.Host.GetConsoleHandler();
            foreach (var method in m_methods)
                console.RemoveMethod(method.Key, method.Value);
            m_methods.Clear();
        }

        protected void AddMethod(string group, string name, string description, ConsoleMethodDelegateAsync method)
        {
            Instance.Host.GetConsoleHandler().AddMethod(group, name, description, method);
            m_methods.Add(new KeyValuePair<string, string>(group, name));
        }

        /// <summary>
        /// Throws when the number of arguments is below <paramref name="min"/> or above <paramref name="max"/>.
        /// </summary>
        public static void VerifyNumberOfArguments(string[] args, int min, int max = int.MaxValue)
        {
            int count = args?.Length ?? 0;
            if (count < min || count > max)
                throw new BosMonArgumentException("Invalid number of arguments: " + count + ".");
        }

        /// <summary>
        /// Parses an integer argument and throws when it is no number or outside [min, max].
        /// </summary>
        public static int ParseIntArgument(string arg, int min, int max)
        {
            if (!int.TryParse(arg, out int value) || value < min || value > max)
                throw new BosMonArgumentException("Invalid argument '" + arg + "', expected a number from " + min + " to " + max + ".");
            return value;
        }
    }
}
