namespace PelneNor.Visualization
{
    /// <summary>
    /// Supports the wave visualtion
    /// </summary>
    public interface IWaveVisualizationHandler
    {
        /// <summary>
        /// Adds a guage graph
        /// </summary>
        /// <param name="chanId"></param>
        void AddGaugeGraph(int chanId); 

        /// <summary>
        /// Deletes a guage graph
        /// </summary>
        /// <param name="chanId"></param>
        void DeleteGaugeGraph(int chanId);
    }
}
