/*
 * Abstract base for HTTP channel pages. It keeps a factory that parses request arguments and a
 * locked list of open channel contexts. The list is either created here or passed in by the
 * caller. CloseAllContexts signals every context in that list to close. Subclasses supply request
 * checking and serialization. Static helpers decide whether a telegram passes a filter list,
 * compute the complement of a set of extension indexes, and fetch a lazily cached telegram
 * extension manager.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Xml.Serialization;
using BosMon.Tools;
using BosMon.Exceptions;
using BosMon.MIORequests;
using System.Threading;
using System.Xml.Schema;
using Unosquare.Labs.EmbedIO;
using System.Xml.XPath;
using HttpPages.Handlers;
using HttpPages.MIO;
using System.Diagnostics.Contracts;
using BosMon.MIORequests.Xml;
using BosMon.Monitoring;
using HttpServer;
using BosMon.Collections;
using BosMon.Data.Serialization;
using BosMon.Data.Serialization.BosMon;
using BosMon.Data.Telegrams.BosMon;
using BosMon.Data.Telegrams;
using TelegramFilter.Filter;
using BosMon.Data.Telegrams.Addition;
using BosMon.Data.Telegrams.Other;
using BosMon.Data.Telegrams.RBL;
using BosMon.Data.Telegrams.RTM;
using BosMon.Data.Telegrams.Tmc;
using BosMon.Data.Telegrams.Test;
using BosMon.Exceptions.Xml;

namespace HttpPages.Channels
{
	public abstract class GenericChannelPage<T> where T : ArgumentsParser
	{
		#region Properties
	
		private readonly Func<IBosMonHttpListenerContext, T> createArguments;
		protected Func<IBosMonHttpListenerContext, T> CreateArguments => createArguments;

		private readonly LockedObservableList<IHttpChannelContext> channelContexts;
		protected LockedObservableList<IHttpChannelContext> ChannelContexts => channelContexts;

		/// <summary>
		/// Static members of a generic class are separate for each closed type, so each
		/// GenericChannelPage&lt;T&gt; keeps its own cached manager.
		/// </summary>
		protected static ITelegramExtensionManager s_telegramExtensionManager;

		#endregion

		#region ctor

		public GenericChannelPage(Func<IBosMonHttpListenerContext, T> createArguments)
		{
			channelContexts = new LockedObservableList<IHttpChannelContext>();
			this.createArguments = createArguments ?? throw new BosMonArgumentNullException();			
		}

		/// <summary>
		/// Lets the caller supply the context list, which may also be used elsewhere. A null list
		/// or a null factory throws.
		/// </summary>
		public GenericChannelPage(Func<IBosMonHttpListenerContext, T> createArguments, LockedObservableList<IHttpChannelContext> channelContexts)
		{
			this.channelContexts = channelContexts ?? throw new BosMonArgumentNullException();
			this.createArguments = createArguments ?? throw new BosMonArgumentNullException();
		}
		#endregion

		protected void AddChannelContext(IHttpChannelContext context)
		{
			ChannelContexts.Add(context);
		}

		protected void RemoveChannelContext(IHttpChannelContext context)
		{
			ChannelContexts.Remove(context);
		}

		public void CloseAllContexts()
		{
			foreach (var ctx in ChannelContexts)
			{
				ctx.Close();
			}
		}

		#region Helpers
		protected abstract void CheckRequest(IBosMonHttpListenerContext context, CancellationToken ct);

		/// <summary>
		/// With no filter list every telegram is sent. Otherwise it is sent only when the match
		/// result is the default value, FirstPossible or Definitly.
		/// </summary>
		protected static bool ShouldISendTelegram(ITelegram telegram, FilterList filterList)
		{
			if (filterList != null)
			{
				var res = filterList.Matching(telegram);
				if ((res != default(FilterList.MATCH)) && (res != FilterList.MATCH.FirstPossible) && (res != FilterList.MATCH.Definitly))
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Returns, in ascending order, every index from 0 to ExtCount-1 that is not in withoutIdx.
		/// For example, ExtCount 5 and withoutIdx {1,3} give {0,2,4}. withoutIdx must not be null,
		/// and if it has more entries than ExtCount, the negative list capacity throws.
		/// </summary>
		protected static int[] GetExtensionIdxsWithout(int[] withoutIdx)
		{
			List<int> extIdx = new List<int>(TelegramExtensionManager.ExtCount - withoutIdx.Length);
			for (int i = 0; i < TelegramExtensionManager.ExtCount; i++)
			{
				if (Array.IndexOf(withoutIdx, i) < 0)
				{
					extIdx.Add(i);
				}
			}
			return extIdx.ToArray();
		}

		/// <summary>
		/// Fetches the instance once and caches it. If GetInstance returns null the field stays
		/// null, this throws, and the next call tries again.
		/// </summary>
		protected static ITelegramExtensionManager GetTelegramExtensionManager()
		{
			if (s_telegramExtensionManager != null)
			{
				return s_telegramExtensionManager;
			}
			s_telegramExtensionManager = TelegramExtensionManager.GetInstance();
			if (s_telegramExtensionManager == null)
			{
				throw new BosMonInternalException("E_HTTP_TELEGRAM_EXT_MGR");
			}
			return s_telegramExtensionManager;
		}

		protected abstract string Serialize(IHttpChannelContext context, IBosMonSerializable data);
		#endregion
	}
}
