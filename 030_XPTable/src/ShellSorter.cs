/// <summary>
/// Sorts the channel items with a shell sort.
/// </summary>
internal sealed class ShellSorter : SorterBase
{
	public override void Sort()
	{
		// A missing model leaves nothing to sort.
		if (GetModel() == null)
		{
			return;
		}

		// The gaps run 1, 4, 13, 40 and so on. With 14 items the passes use 13, then 4, then 1.
		int gap = 1;
		while (gap * 3 + 1 <= GetModel().Items.Count)
		{
			gap = 3 * gap + 1;
		}

		for (; gap > 0; gap /= 3)
		{
			for (int i = gap - 1; i < GetModel().Items.Count; i++)
			{
				ChannelItem current = GetModel().Items[i];
				int j = i;

				while (j >= gap && Compare(GetModel().Items[j - gap], current) > 0)
				{
					Set(j, j - gap);
					j -= gap;
				}

				Set(j, current);
			}
		}
	}
}
