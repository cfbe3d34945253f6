using System.Collections.Generic;
using BosMon.Collections;

namespace BosMon.Data.Location
{
    /// <summary>
    /// A named group of positions (a map layer); CollectionChanged is raised for each position added.
    /// </summary>
    public class PositionLayer : INotifyCollectionChanged<Position>
    {
        private readonly List<Position> m_positions = new List<Position>();

        public event NotifyCollectionChangedEventHandler<Position> CollectionChanged;

        public PositionLayer(int id, string name)
        {
            Id = id;
            Name = name;
        }

        public int Id { get; }

        public string Name { get; }

        public bool Contains(Position position)
        {
            lock (m_positions) { return m_positions.Contains(position); }
        }

        public void Add(Position position)
        {
            lock (m_positions) { m_positions.Add(position); }
            CollectionChanged?.Invoke(this, new NotifyCollectionChangedEventArgs<Position>(NotifyCollectionChangedAction.Add, position));
        }
    }
}
