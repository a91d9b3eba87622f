// Stand-in server: the base of the query handlers. A new query type gets its handler by adding a class
// QueryHandler<TheQuery> in its own file; the server finds every handler class of this assembly by itself.
using System;
using System.Collections.Generic;
using System.IO;
using DXChannels;

namespace Server
{
	public abstract class QueryHandler
	{
		public abstract Type QueryType { get; }

		/// <summary>Writes the query's result after the reply header; throwing sends the error instead.</summary>
		public abstract void Handle(DXQuery query, ClientSession session, BinaryWriter result);

		public static Dictionary<Type, QueryHandler> FindAll()
		{
			Dictionary<Type, QueryHandler> handlers = new Dictionary<Type, QueryHandler>();
			foreach (Type type in typeof(QueryHandler).Assembly.GetTypes())
			{
				if (type.IsSubclassOf(typeof(QueryHandler)) && !type.IsAbstract)
				{
					QueryHandler handler = (QueryHandler)Activator.CreateInstance(type);
					handlers.Add(handler.QueryType, handler);
				}
			}
			return handlers;
		}
	}

	public abstract class QueryHandler<T> : QueryHandler where T : DXQuery
	{
		public override Type QueryType
		{
			get { return typeof(T); }
		}

		public override void Handle(DXQuery query, ClientSession session, BinaryWriter result)
		{
			Handle((T)query, session, result);
		}

		protected abstract void Handle(T query, ClientSession session, BinaryWriter result);
	}
}
