/*
 * Event data that pairs an ObservedIdsModifiedAction with the cell ids it concerns, both fixed in
 * the constructor and exposed read-only; the array is kept by reference, so the caller and
 * receivers share it.
 */
using System;

namespace WeatherInformation
{
	public class ObservedIdsModifiedEventArgs : EventArgs
    {
        private ObservedIdsModifiedAction m_action;
        private string[] m_cellIds;

        public ObservedIdsModifiedEventArgs(ObservedIdsModifiedAction action, string[] cellIds)
        {
            SetAction(action);
            SetCellIds(cellIds);
        }

        public ObservedIdsModifiedAction Action { get { return m_action; } }
        private void SetAction(ObservedIdsModifiedAction action)
        {
            m_action = action;
        }

        public string[] CellIds { get { return m_cellIds; } }
        private void SetCellIds(string[] cellIds)
        {
            m_cellIds = cellIds;
        }
    }
}
