namespace DYMO.CrossPlatform.Services.Interfaces
{
	/// <summary>
	/// Undo and redo of the current label's changes, grouped by transactions.
	/// </summary>
	public interface IUndoService
	{
		/// <summary>
		/// Opens a pending transaction; one opened while another is pending nests in it.
		/// Disposing it commits it when commitOnDispose is set, else rolls it back.
		/// </summary>
		ITransaction CreateTransaction(bool commitOnDispose = false);

		/// <summary>
		/// Rolls back pending transactions, then reverts the last step.
		/// </summary>
		void Undo();

		/// <summary>
		/// Rolls back pending transactions, then reapplies the last reverted step.
		/// </summary>
		void Redo();
	}
}
