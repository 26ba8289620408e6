using System;

namespace DYMO.CrossPlatform.Services.Interfaces
{
	/// <summary>
	/// A group of changes that is committed as one undo step or rolled back.
	/// </summary>
	public interface ITransaction : IDisposable
	{
		ETransactionState State { get; }

		event EventHandler<ETransactionState> OnStateChanged;

		void Commit();

		void Rollback();
	}
}
