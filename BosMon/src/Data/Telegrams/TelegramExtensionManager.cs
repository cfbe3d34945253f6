/*
 * Holds one process-wide ITelegramExtensionManager in a static field and forwards the static
 * lookups to it. SetInstance must run once before any other member: GetInstance throws until a
 * manager is set, and a second SetInstance throws too.
 */
using BosMon.Exceptions;

namespace BosMon.Data.Telegrams
{
    public class TelegramExtensionManager
    {
        private static ITelegramExtensionManager s_manager = null;

        public static ITelegramExtensionManager GetInstance()
        {
            if (s_manager == null)
            {
                throw new BosMonIllegalStateException("TelegramExtensionManager is not set.");
            }
            return s_manager;
        }

        public static void SetInstance(ITelegramExtensionManager manager)
        {
            if (s_manager != null)
            {
                throw new BosMonInternalException("TelegramExtensionManager already set");
            }
            s_manager = manager;
        }

        public static bool TryGetExtIndex(string name, out int idx)
        {
            return GetInstance().TryGetExtIndex(name, out idx);
        }

        public static int GetExtIndex(string name)
        {
            return GetInstance().GetIndex(name);
        }

        public static int ExtCount
        {
            get { return GetInstance().Count; }
        }

        /// <summary>
        /// This is an instance method even though it only reads static state, so it needs a
        /// TelegramExtensionManager object to be called.
        /// </summary>
        public ITelegramExtensionProvider[] ToArray()
        {
            return GetInstance().ToArray();
        }
    }
}
