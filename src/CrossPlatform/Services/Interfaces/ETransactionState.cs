/*
 * The states of an ITransaction: open, committed, or rolled back.
 */
namespace DYMO.CrossPlatform.Services.Interfaces
{
	public enum ETransactionState
	{
		Pending,
		Committed,
		Rollbacked
	}
}
