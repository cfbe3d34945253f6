/*
 * Holds no data; its only member is an empty parameterless constructor.
 */
namespace AddTelegramDescriptions.ImporterExporter
{
    class BosMonPocsagFuncItem
    {
        public BosMonPocsagFuncItem()
        {

        }
    }
}
