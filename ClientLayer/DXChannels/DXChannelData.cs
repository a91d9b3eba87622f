using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DXChannels.DXQueries;

namespace DXChannels
{
	/// <summary>
	/// A message to the server. Serialize writes the fields, Deserialize reads them back in the same order (the
	/// server's side). A concrete query in this assembly gets its type id without registration
	/// (DXQueryTypesHolder); it needs a parameterless constructor, which may be private.
	/// </summary>
	public abstract class DXQuery
	{
		public virtual void Serialize(BinaryWriter writer)
		{
		}

		public virtual void Deserialize(BinaryReader reader)
		{
		}
	}

	/// <summary>One query on the wire: its type id (Int32), then its fields.</summary>
	public class DXChannelData
	{
		public DXChannelData(DXQuery query)
		{
			Query = query;
		}

		public DXQuery Query { get; private set; }

		public void Serialize(BinaryWriter writer)
		{
			writer.Write(DXQueryTypesHolder.GetTypeId(Query.GetType()));
			Query.Serialize(writer);
			writer.Flush();
		}

		/// <summary>Reads what Serialize wrote (server side).</summary>
		public static DXChannelData Deserialize(BinaryReader reader)
		{
			DXQuery query = DXQueryTypesHolder.CreateQuery(reader.ReadInt32());
			query.Deserialize(reader);
			return new DXChannelData(query);
		}
	}

	/// <summary>
	/// Query type ids. DXLogin's is fixed; the server numbers the others (CreateTypeNamesToTypeId) and gives the
	/// map in its login result, which the client sets here. Until then both sides start from the same numbering.
	/// </summary>
	public static class DXQueryTypesHolder
	{
		public const int LoginTypeId = 1;
		private static readonly object _sync = new object();
		private static Dictionary<string, int> _nameToId;
		private static Dictionary<int, Type> _idToType;

		static DXQueryTypesHolder()
		{
			SetTypeNamesToTypeId(CreateTypeNamesToTypeId());
		}

		/// <summary>Every concrete DXQuery of this assembly: DXLogin 1, the others from 2 in name order.</summary>
		public static Dictionary<string, int> CreateTypeNamesToTypeId()
		{
			Dictionary<string, int> map = new Dictionary<string, int>();
			map.Add(typeof(DXLogin).FullName, LoginTypeId);
			Type[] types;
			try
			{
				types = typeof(DXQuery).Assembly.GetTypes();
			}
			catch (System.Reflection.ReflectionTypeLoadException ex)
			{
				// A type whose references are missing here cannot be a query anyway.
				types = ex.Types.Where(t => t != null).ToArray();
			}
			int id = LoginTypeId;
			foreach (string name in types
				.Where(t => t.IsSubclassOf(typeof(DXQuery)) && !t.IsAbstract && t != typeof(DXLogin))
				.Select(t => t.FullName).OrderBy(n => n, StringComparer.Ordinal))
			{
				map.Add(name, ++id);
			}
			return map;
		}

		public static void SetTypeNamesToTypeId(Dictionary<string, int> typeNameToTypeId)
		{
			Dictionary<string, int> nameToId = new Dictionary<string, int>(typeNameToTypeId);
			nameToId[typeof(DXLogin).FullName] = LoginTypeId;
			Dictionary<int, Type> idToType = new Dictionary<int, Type>();
			foreach (KeyValuePair<string, int> pair in nameToId)
			{
				Type type = typeof(DXQuery).Assembly.GetType(pair.Key);
				if (type != null)
					idToType[pair.Value] = type;
			}
			lock (_sync)
			{
				_nameToId = nameToId;
				_idToType = idToType;
			}
		}

		public static int GetTypeId(Type queryType)
		{
			int id;
			lock (_sync)
			{
				if (_nameToId.TryGetValue(queryType.FullName, out id))
					return id;
			}
			throw new InvalidOperationException("The server does not know the query " + queryType.FullName);
		}

		public static DXQuery CreateQuery(int typeId)
		{
			Type type;
			lock (_sync)
			{
				if (!_idToType.TryGetValue(typeId, out type))
					throw new InvalidDataException("Unknown query type id " + typeId);
			}
			return (DXQuery)Activator.CreateInstance(type, true);
		}
	}
}
