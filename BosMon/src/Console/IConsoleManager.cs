/*
 * Registers asynchronous console commands under a group and a name with a description, removes
 * them, and runs them with string arguments and a cancellation token.
 */
using System.Threading;
using System.Threading.Tasks;

namespace BosMon.Console
{
    public delegate Task<ConsoleResult> ConsoleMethodDelegateAsync(string[] arguments, CancellationToken ct);

    public interface IConsoleManager
    {
        void AddMethod(string group, string name, string description, ConsoleMethodDelegateAsync method);
        void RemoveMethod(string group, string name);
        Task<ConsoleResult> ExecuteMethodAsync(string group, string name, string[] arguments, CancellationToken ct);
    }
}
