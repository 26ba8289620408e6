using System.Windows;
using System.Windows.Interactivity;
using DYMO.CrossPlatform.Common.ServiceLocator;
using DYMO.CrossPlatform.Services.Interfaces;

namespace DYMO.Controls.Windows.Behaviors
{
    /// <summary>
    /// Base of the behaviours that make one user change of a control one undo step: a subclass
    /// calls StartTransaction before the change and EndTransaction after it.
    /// </summary>
    public abstract class BaseUndoBehavior<T> : Behavior<T> where T : DependencyObject
    {
        private ITransaction _transaction;

        /// <summary>
        /// Opens a transaction of the undo service. A transaction this behaviour left open is
        /// ended first, so each change gets its own step.
        /// </summary>
        protected void StartTransaction()
        {
            EndTransaction();
            _transaction = ServiceLocator.Instance.CreateServiceFromInterface<IUndoService>().Value.CreateTransaction();
        }

        /// <summary>
        /// Commits the open transaction, unless it was already rolled back or committed, and
        /// releases it. Without an open transaction nothing happens.
        /// </summary>
        protected void EndTransaction()
        {
            if (_transaction == null)
                return;

            if (_transaction.State == ETransactionState.Pending)
                _transaction.Commit();

            _transaction.Dispose();
            _transaction = null;
        }
    }
}
