using System.IO;

namespace DXChannels.DXQueries
{
	/// <summary>Asks for count bytes of the client version the server offers, from offset on; the reply is a byte[].</summary>
	public class DXGetClientPackage : DXQuery
	{
		private DXGetClientPackage()
		{
		}

		public DXGetClientPackage(long offset, int count)
		{
			Offset = offset;
			Count = count;
		}

		public long Offset { get; private set; }
		public int Count { get; private set; }

		public override void Serialize(BinaryWriter writer)
		{
			writer.Write(Offset);
			writer.Write(Count);
		}

		public override void Deserialize(BinaryReader reader)
		{
			Offset = reader.ReadInt64();
			Count = reader.ReadInt32();
		}
	}
}
