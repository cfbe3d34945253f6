/*
 * Console command that fills the telegram popup window with generated test telegrams.
 * RegisterMethods adds ShowPopupTelegrams under a name and description from the string table. The
 * handler checks its single count argument, starts the controller's popup window if it is
 * inactive, and enqueues that many POCSAG telegrams.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

using BosMon.Data.Telegrams;
using BosMon.Exceptions;
using BosMon.Console;

internal sealed class GenerateTelegramsCommand : ConsoleBase
{
    private readonly TelegramPopupController _actionPopup;

    public GenerateTelegramsCommand(TelegramPopupController actionPopup)
    {
        _actionPopup = actionPopup;
    }

    private async Task<ConsoleResult> ShowPopupTelegrams(string[] parameter, CancellationToken cancelToken)
    {
        const int
            FirstParameter = 1,
            MinValue = 1,
            MaxValue = 100;

        VerifyNumberOfArguments(parameter, FirstParameter);

        // The count must lie between 1 and 100, so one call queues at most 100 telegrams.
        var number = ParseIntArgument(parameter[0], MinValue, MaxValue);

        // Start popup window if not already active
        var popupWindow = _actionPopup.GetPopupWindow();
        // The window is started only when it is not already active.
        if (!popupWindow.IsActive())
        {
            popupWindow.Start();
        }

        // Create telegrams
        for (int t = 0; t < number; t++)
        {
            // Create 
            var now = DateTime.Now;
            // Each telegram gets the current time in ticks and the loop index formatted with a
            // string-table pattern, while its other text fields are the same for every telegram.
            var pocsagTelegram = new PocsagTelegram(
                now.Ticks,
                t.ToString(StringTable.GetString(-275997415)),
                StringTable.GetString(-275997429),
                StringTable.GetString(-275997399),
                0u,
                0,
                null
                );

            // Show popup telegram
            popupWindow.Enqueue(pocsagTelegram);
        }

        return new ConsoleResultAsString(true, string.Format(StringTable.GetString(-275997407), number));
    }

    public override void RegisterMethods()
    {
        base.RegisterMethods();

        AddMethod(
            StringTable.GetString(-275997019),
            StringTable.GetString(-275996967),
            string.Empty,
            ShowPopupTelegrams
            );
    }
}
