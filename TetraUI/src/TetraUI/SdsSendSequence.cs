using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace TetraUI
{
    /// <summary>
    /// Sends to several recipients one after the other (written from its caller TetraUIPlugin).
    /// </summary>
    internal static class SdsSendSequence
    {
        /// <summary>
        /// Sends to each recipient in turn; a failure or a cancellation stops the sequence and is passed on.
        /// </summary>
        public static async Task SendToAllAsync(IEnumerable<string> recipients,
            Func<string, CancellationToken, Task> send, CancellationToken cancellationToken)
        {
            foreach (var recipient in recipients)
            {
                cancellationToken.ThrowIfCancellationRequested();
                await send(recipient, cancellationToken);
            }
        }
    }
}
