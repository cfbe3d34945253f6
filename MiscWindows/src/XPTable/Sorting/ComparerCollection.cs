using System.Collections;

namespace XPTable.Sorting;

public sealed class ComparerCollection : CollectionBase {
    /// <summary>
    /// Добавить сравниватель в конец общего списка.
    /// </summary>
    /// <param name="AComparer">Сравниватель добавляемый в список</param>
    /// <returns>Индекс добавленного сравнивателя</returns>
    public int Add(IComparer AComparer) {
        // Nulls are rejected, so every stored item is a non-null comparer.
        if (AComparer == null)
            throw new System.ArgumentNullException(StringResources.Resolve(835318189));
        return List.Add(AComparer);
    }

    /// <summary>
    /// Возвращает сравниватель по его индексу
    /// </summary>
    public IComparer this[int AIndex] {
        get {
            // An index out of range gives null instead of an exception, so callers must check the
            // result.
            if (AIndex < 0 || AIndex >= Count)
                return null;
            return List[AIndex] as IComparer;
        }
    }
}
