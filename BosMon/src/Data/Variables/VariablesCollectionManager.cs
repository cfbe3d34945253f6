/*
 * Holds the single IVariablesCollectionManager that ContainerVariablesCollection.GetCollection
 * asks to create named collections; it must be registered once via SetInstance before any lookup,
 * or GetInstance throws.
 */
using BosMon.Exceptions;

namespace BosMon.Data.Variables
{
    public class VariablesCollectionManager
    {
        private static IVariablesCollectionManager m_manager;

        public static IVariablesCollectionManager GetInstance()
        {
            if (m_manager == null)
            {
                throw new BosMonIllegalStateException("VariablesCollectionManager is not set.");
            }
            return m_manager;
        }

        public static void SetInstance(IVariablesCollectionManager manager)
        {
            // Registering again throws instead of replacing the manager already in use.
            if (m_manager != null)
            {
                throw new BosMonInternalException("VariablesCollectionManager already set");
            }
            m_manager = manager;

        }
    }
}
