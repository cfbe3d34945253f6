/*
 * Keeps an ordered list of telegram filter rules and mirrors it into a configuration storage. In
 * that storage each rule owns a section named Filter_ plus its index, and FilterList.count holds
 * the number of sections. While a storage is attached, the list-changing methods that hide the
 * List ones add, remove and renumber sections alongside the in-memory list; without one they act
 * on the list alone. The constructor taking a storage loads the rules back by their FilterType.
 * Matching walks the rules in order, and the first rule that matches decides, a negated rule
 * turning the match into a rejection.
 */
using BosMon.Data.Descriptions;
using BosMon.Data.Telegrams;
using BosMon.Exceptions;
using BosMon.Log;
using BosMon.Prefs;
using System;
using System.Collections.Generic;

namespace TelegramFilter.Filter
{
	public class FilterList : List<FilterItem>, IBosMonConfigurationTemplate, IFilterList, ICloneable
	{
		/// <summary>
		/// Flag values, so OR-ing one value per passed rule combines them: 17 | 18 = 19 (Nothing)
		/// when both negated and positive rules were passed, 17 | 17 = 17 when only negated ones
		/// were.
		/// </summary>
		[Flags]
		public enum MATCH
		{
			Empty = 0,
			True = 1,
			False = 2,
			NothingWithOnlyNegated = 17,
			NothingWithOnlyPositive = 18,
			Nothing = 19,
			// The names the consumers use for the same results: a positive rule matched (True), no rule
			// matched while the list holds only negated rules (NothingWithOnlyNegated), the list is empty (Empty).
			TRUE = True, MATCH = True, MATCHED = True, INCLUDED = True, ALLOW = True, T_TRUE = True, Definitly = True,
			StrgMatch = True, PRE_FILTER = True, MATCH_RECEIVED = True, NEGATIVE_POSITIVE = True,
			MATCH_END = NothingWithOnlyNegated, ALL_MATCHED = NothingWithOnlyNegated, BACK_TO_DEFAULT_ALLOW = NothingWithOnlyNegated,
			T_DEFAULT = NothingWithOnlyNegated, FirstPossible = NothingWithOnlyNegated, StrgMatchAll = NothingWithOnlyNegated,
			TELEGRAM_TYPE = NothingWithOnlyNegated, MATCH_SENT = NothingWithOnlyNegated, NEGATIVE_NEUTRAL = NothingWithOnlyNegated,
			NONE = Empty, NO = Empty, MISSING = Empty, T_NOT_SETTED = Empty, CONTINUE_MATCHING = Empty, AT_LEAST_ONE_MATCHED = Empty
		}

		private IBosMonConfigurationStorage storage;
		public IBosMonConfigurationStorage Storage
		{
			get
			{
				return storage;
			}
			set
			{
				// The old storage is emptied and each item unbound before switching, with saving
				// suspended until the finally block resumes it, even if clearing throws.
				if (storage != null)
				{
					storage.SuspendSave();
					try
					{
						foreach (FilterItem item in this)
						{
							item.Storage = null;
						}
						storage.ClearSections();
						storage.Write("FilterList.count", 0);
					}
					finally
					{
						storage.ResumeSave();
					}
				}
				storage = value;
				if (storage != null)
				{
					// The new storage gets the template defaults, then WriteAll gives every item a
					// fresh section numbered from 0.
					storage.ApplyTemplate(this);
					WriteAll();
				}
			}
		}

		public FilterList()
		{
			storage = null;
		}

		public FilterList(IBosMonConfigurationStorage storage)
		{
			if (storage == null)
			{
				throw new BosMonArgumentNullException();
			}
			this.storage = storage;
			storage.ApplyTemplate(this);
			Init();
		}

		/// <summary>
		/// The copy holds clones of each item and has no storage, so changing it touches no
		/// configuration; Clone relies on this.
		/// </summary>
		public FilterList(FilterList filterList)
		{
			storage = null;
			foreach (FilterItem item in filterList)
			{
				Add((FilterItem)item.Clone());
			}
		}

		/// <summary>
		/// Clear and Add here are this class's versions, so with a storage attached the sections
		/// are rewritten to match the cloned items.
		/// </summary>
		public void Import(FilterList filterList)
		{
			Clear();
			foreach (FilterItem item in filterList)
			{
				Add((FilterItem)item.Clone());
			}
		}

		/// <summary>
		/// Loads rules for indexes 0 to FilterList.count - 1, skipping missing sections and logging
		/// and removing sections with an unknown FilterType. Example: count 3 with Filter_1 unknown
		/// leaves 2 items, so sections are renamed to their positions, names from index 2 up are
		/// removed and the count is rewritten as 2.
		/// </summary>
		private void Init()
		{
			int count = storage.ReadInteger("FilterList.count");
			for (int i = 0; i < count; i++)
			{
				if (!storage.SectionExists("Filter_" + i))
				{
					continue;
				}
				IBosMonConfigurationStorage section = storage.GetSection("Filter_" + i);
				FilterItem item = null;
				string filterType = section.ReadString("FilterType", string.Empty);
				bool unsupported = false;
				if (filterType == "ZVEI")
				{
					item = new ZveiFilterItem(section);
				}
				else if (filterType == "FMS")
				{
					item = new FmsFilterItem(section);
				}
				else if (filterType == "POCSAG")
				{
					item = new PocsagFilterItem(section);
				}
				else if (filterType == "VEHICLESTATUS")
				{
					item = new VehicleStatusFilterItem(section);
				}
				else if (filterType == "SDS")
				{
					item = new SdsFilterItem(section);
				}
				else
				{
					BosMonLog.WriteLine(LogSeverity.DETAIL, "FILTER", "Unknown Type", "Section " + section.Name + " contains a not supported Filter");
					unsupported = true;
					storage.RemoveSection(section);
				}
				if (!unsupported)
				{
					// base.Add, because the item is already bound to its section; this class's Add
					// would create another.
					base.Add(item);
				}
			}
			if (Count != count)
			{
				FixNames();
				for (int j = Count; j < count; j++)
				{
					storage.RemoveSection("Filter_" + j);
				}
				storage.Write("FilterList.count", Count);
			}
		}

		/// <summary>
		/// A section is made under the next free index before the item joins the list; an item
		/// already bound to a section first has that section removed.
		/// </summary>
		public new void Add(FilterItem item)
		{
			if (storage != null)
			{
				if (item.Storage != null)
				{
					storage.RemoveSection(item.Storage);
				}
				item.Storage = storage.AddSection("Filter_" + Count);
				storage.Write("FilterList.count", Count + 1);
			}
			base.Add(item);
		}

		/// <summary>
		/// Sections are numbered on from the current Count, one per item, and the count is written
		/// once at the end.
		/// </summary>
		public new void AddRange(IEnumerable<FilterItem> collection)
		{
			if (storage != null)
			{
				int sectionIndex = Count;
				foreach (FilterItem item in collection)
				{
					if (item.Storage != null)
					{
						storage.RemoveSection(item.Storage);
					}
					item.Storage = storage.AddSection("Filter_" + sectionIndex++);
				}
				storage.Write("FilterList.count", sectionIndex);
			}
			base.AddRange(collection);
		}

		public new void Clear()
		{
			if (storage != null)
			{
				storage.ClearSections();
				storage.Write("FilterList.count", 0);
			}
			base.Clear();
		}

		/// <summary>
		/// The new section is first named as if appended; FixNames then renames every section to
		/// its item's new position.
		/// </summary>
		public new void Insert(int index, FilterItem item)
		{
			if (storage != null)
			{
				if (item.Storage != null)
				{
					storage.RemoveSection(item.Storage);
				}
				item.Storage = storage.AddSection("Filter_" + Count);
				base.Insert(index, item);
				storage.Write("FilterList.count", Count);
				FixNames();
			}
			else
			{
				base.Insert(index, item);
			}
		}

		public new void InsertRange(int index, IEnumerable<FilterItem> collection)
		{
			if (storage != null)
			{
				int sectionIndex = Count;
				foreach (FilterItem item in collection)
				{
					if (item.Storage != null)
					{
						storage.RemoveSection(item.Storage);
					}
					item.Storage = storage.AddSection("Filter_" + sectionIndex++);
				}
				storage.Write("FilterList.count", sectionIndex);
			}
			base.InsertRange(index, collection);
			FixNames();
		}

		public new bool Remove(FilterItem item)
		{
			if (storage != null)
			{
				if (item.Storage != null)
				{
					storage.RemoveSection(item.Storage);
				}
				item.Storage = null;
				bool result = base.Remove(item);
				storage.Write("FilterList.count", Count);
				FixNames();
				return result;
			}
			return base.Remove(item);
		}

		/// <summary>
		/// Items are removed without touching their sections, then WriteAll rebuilds every section
		/// from the remaining items.
		/// </summary>
		public new int RemoveAll(Predicate<FilterItem> match)
		{
			int result = base.RemoveAll(match);
			if (storage != null)
			{
				WriteAll();
			}
			return result;
		}

		public new void RemoveAt(int index)
		{
			if (storage != null)
			{
				if (index < Count && base[index].Storage != null)
				{
					storage.RemoveSection(base[index].Storage.Name);
					base[index].Storage = null;
				}
				base.RemoveAt(index);
				// The count written is the number of sections left in storage, not Count.
				storage.Write("FilterList.count", storage.Sections.Length);
				FixNames();
			}
			else
			{
				base.RemoveAt(index);
			}
		}

		public new void RemoveRange(int index, int count)
		{
			if (storage != null)
			{
				for (int i = index; i < index + count && i < Count; i++)
				{
					if (base[i].Storage != null)
					{
						storage.RemoveSection(base[i].Storage.Name);
						base[i].Storage = null;
					}
				}
				base.RemoveRange(index, count);
				storage.Write("FilterList.count", storage.Sections.Length);
				FixNames();
			}
			else
			{
				base.RemoveRange(index, count);
			}
		}

		/// <summary>
		/// Drops every section and recreates Filter_0 onward in list order, rebinding each item;
		/// used when the storage changes and after RemoveAll.
		/// </summary>
		private void WriteAll()
		{
			int sectionIndex = 0;
			storage.SuspendSave();
			try
			{
				storage.ClearSections();
				foreach (FilterItem item in this)
				{
					item.Storage = storage.AddSection("Filter_" + sectionIndex++);
				}
				storage.Write("FilterList.count", sectionIndex);
			}
			finally
			{
				storage.ResumeSave();
			}
		}

		public MATCH Matching(ITelegram telegram)
		{
			FilterItem item;
			return Matching(telegram, out item);
		}

		/// <summary>
		/// The first matching rule gives True, or False when negated, and sets item; otherwise item
		/// is null and the result is the OR of one flag per rule: Empty for an empty list,
		/// NothingWithOnlyNegated with only negated rules, Nothing when both kinds were passed.
		/// </summary>
		public MATCH Matching(ITelegram telegram, out FilterItem item)
		{
			MATCH result = MATCH.Empty;
			foreach (FilterItem filterItem in this)
			{
				if (filterItem.IsMatching(telegram))
				{
					item = filterItem;
					return filterItem.Negated ? MATCH.False : MATCH.True;
				}
				result |= (filterItem.Negated ? MATCH.NothingWithOnlyNegated : MATCH.NothingWithOnlyPositive);
			}
			item = null;
			return result;
		}

		public MATCH Matching(string address, IDescription description)
		{
			FilterItem item;
			return Matching(address, description, out item);
		}

		public MATCH Matching(string address, IDescription description, out FilterItem item)
		{
			MATCH result = MATCH.Empty;
			foreach (FilterItem filterItem in this)
			{
				if (filterItem.IsMatching(address, description))
				{
					item = filterItem;
					return filterItem.Negated ? MATCH.False : MATCH.True;
				}
				result |= (filterItem.Negated ? MATCH.NothingWithOnlyNegated : MATCH.NothingWithOnlyPositive);
			}
			item = null;
			return result;
		}

		/// <summary>
		/// Unlike IsMatching, a telegram no rule matches returns true here, as does one whose first
		/// matching rule is negated.
		/// </summary>
		public bool IsNotMatching(ITelegram telegram)
		{
			foreach (FilterItem item in this)
			{
				if (item.IsMatching(telegram))
				{
					return item.Negated;
				}
			}
			return true;
		}

		/// <summary>
		/// The first matching rule decides; no match gives false.
		/// </summary>
		public bool IsMatching(string address, IDescription description)
		{
			foreach (FilterItem item in this)
			{
				if (item.IsMatching(address, description))
				{
					return !item.Negated;
				}
			}
			return false;
		}

		public bool IsMatching(ITelegram telegram)
		{
			foreach (FilterItem item in this)
			{
				if (item.IsMatching(telegram))
				{
					return !item.Negated;
				}
			}
			return false;
		}

		public FilterItem MatchingFilterItem(string address, IDescription description)
		{
			foreach (FilterItem item in this)
			{
				if (item.IsMatching(address, description))
				{
					return item;
				}
			}
			return null;
		}

		public FilterItem MatchingFilterItem(ITelegram telegram)
		{
			foreach (FilterItem item in this)
			{
				if (item.IsMatching(telegram))
				{
					return item;
				}
			}
			return null;
		}

		/// <summary>
		/// Template values for ApplyTemplate: only FilterList.count, default 0, is declared.
		/// </summary>
		public TKeyVal<bool>[] BoolVariables => null;

		public TKeyVal<int>[] IntVariables
		{
			get
			{
				return new TKeyVal<int>[1]
				{
					new TKeyVal<int>("FilterList.count", 0)
				};
			}
		}

		public TKeyVal<long>[] LongVariables => null;

		public TKeyVal<string>[] StringVariables => null;

		/// <summary>
		/// One section key per stored count, or null when the count is 0; it reads the storage, so
		/// one must be attached.
		/// </summary>
		public TKeyVal<bool>[] Sections
		{
			get
			{
				int count = storage.ReadInteger("FilterList.count", 0);
				TKeyVal<bool>[] result = new TKeyVal<bool>[count];
				if (count > 0)
				{
					for (int i = 0; i < count; i++)
					{
						result[i] = new TKeyVal<bool>("Filter_" + i, false);
					}
					return result;
				}
				return null;
			}
		}

		/// <summary>
		/// Renames in two passes, first to a temporary +++++ name and then to Filter_ plus the
		/// index, so no section is given a name another section still holds.
		/// </summary>
		private void FixNames(int start)
		{
			if (storage == null)
			{
				return;
			}
			for (int i = start; i < Count; i++)
			{
				if (base[i].Storage != null)
				{
					base[i].Storage.Name = "+++++" + i;
				}
			}
			for (int j = start; j < Count; j++)
			{
				if (base[j].Storage != null)
				{
					base[j].Storage.Name = "Filter_" + j;
				}
			}
		}

		private void FixNames()
		{
			FixNames(0);
		}

		public object Clone()
		{
			return new FilterList(this);
		}
	}
}
