using System;

namespace SpbBSKnownLayer.Logger
{
	/// <summary>
	/// What an id stands for when a log record describes it.
	/// </summary>
	public enum IDType
	{
		CLIENT,
		TICKER,
		ORDER
	}

	/// <summary>
	/// The kind of row a deletion record describes.
	/// </summary>
	public enum RowType
	{
		ORDER
	}

	/// <summary>
	/// The user's action log: readable descriptions of ids and deleted rows, and one record per action.
	/// </summary>
	public interface ILogProvider
	{
		string GetIdDescription(Guid id, IDType type);
		string GetDelRowDescription(Guid id, RowType type);
		/// <summary>
		/// Writes the description with the outcome: success when ex is null, otherwise the error.
		/// </summary>
		void WriteDescriptionString(string description, Exception ex);
	}
}
