using System;
using System.Collections.Generic;
using System.Linq;
using DYMO.CrossPlatform.Common.ServiceLocator;
using DYMO.CrossPlatform.Services.Interfaces;
using DYMO.LabelAPI;

namespace DYMO.CrossPlatform.Services.ServiceImplementations
{
	/// <summary>
	/// Undo and redo of the current label's changes. The outermost pending transaction saves the
	/// label's objects when it begins; a rollback of any pending transaction brings them back and
	/// ends every pending one; committing the outermost makes one undo step of it when the label
	/// changed meanwhile.
	/// </summary>
	[DYMOExport(typeof(IUndoService), true)]
	public class UndoService : IUndoService
	{
		private readonly List<Transaction> _pending = new List<Transaction>();
		private readonly Stack<Step> _undoSteps = new Stack<Step>();
		private readonly Stack<Step> _redoSteps = new Stack<Step>();
		private DYMOLabel _label;
		private object _stateAtBegin;
		private bool _changed;

		public ITransaction CreateTransaction(bool commitOnDispose = false)
		{
			if (_pending.Count == 0)
			{
				_label = ServiceLocator.Instance.CreateServiceFromInterface<ILabelService>().Value.CurrentLabel as DYMOLabel;
				_changed = false;
				if (_label != null)
				{
					_stateAtBegin = _label.LayoutManager.SaveState();
					_label.LabelChanged += Label_LabelChanged;
				}
			}
			Transaction transaction = new Transaction(this, commitOnDispose);
			_pending.Add(transaction);
			return transaction;
		}

		public void Undo()
		{
			RollbackPending();
			if (_undoSteps.Count > 0)
			{
				Step step = _undoSteps.Pop();
				step.Label.LayoutManager.RestoreState(step.Before);
				_redoSteps.Push(step);
			}
		}

		public void Redo()
		{
			RollbackPending();
			if (_redoSteps.Count > 0)
			{
				Step step = _redoSteps.Pop();
				step.Label.LayoutManager.RestoreState(step.After);
				_undoSteps.Push(step);
			}
		}

		/// <summary>
		/// Commits the transaction and those nested in it.
		/// </summary>
		private void Commit(Transaction transaction)
		{
			int index = _pending.IndexOf(transaction);
			if (index < 0)
			{
				return;
			}
			List<Transaction> closed = _pending.Skip(index).Reverse().ToList();
			_pending.RemoveRange(index, closed.Count);
			if (_pending.Count == 0 && _label != null)
			{
				_label.LabelChanged -= Label_LabelChanged;
				if (_changed)
				{
					_undoSteps.Push(new Step { Label = _label, Before = _stateAtBegin, After = _label.LayoutManager.SaveState() });
					_redoSteps.Clear();
				}
			}
			foreach (Transaction t in closed)
			{
				t.SetState(ETransactionState.Committed);
			}
		}

		/// <summary>
		/// Restores the label's objects as they were when the outermost pending transaction
		/// began, and rolls back every pending transaction, innermost first.
		/// </summary>
		private void RollbackPending()
		{
			if (_pending.Count == 0)
			{
				return;
			}
			List<Transaction> closed = Enumerable.Reverse(_pending).ToList();
			_pending.Clear();
			if (_label != null)
			{
				_label.LabelChanged -= Label_LabelChanged;
				_label.LayoutManager.RestoreState(_stateAtBegin);
			}
			foreach (Transaction t in closed)
			{
				t.SetState(ETransactionState.Rollbacked);
			}
		}

		private void Label_LabelChanged(object sender, LabelChangedEventArgs e)
		{
			_changed = true;
		}

		private class Step
		{
			public DYMOLabel Label;
			public object Before;
			public object After;
		}

		private class Transaction : ITransaction
		{
			private readonly UndoService _service;
			private readonly bool _commitOnDispose;

			public Transaction(UndoService service, bool commitOnDispose)
			{
				_service = service;
				_commitOnDispose = commitOnDispose;
			}

			public event EventHandler<ETransactionState> OnStateChanged;

			public ETransactionState State { get; private set; }

			public void Commit()
			{
				_service.Commit(this);
			}

			public void Rollback()
			{
				if (State == ETransactionState.Pending)
				{
					_service.RollbackPending();
				}
			}

			/// <summary>
			/// Commits a transaction still pending when commitOnDispose was given, else rolls it
			/// back.
			/// </summary>
			public void Dispose()
			{
				if (State != ETransactionState.Pending)
				{
					return;
				}
				if (_commitOnDispose)
				{
					Commit();
				}
				else
				{
					Rollback();
				}
			}

			public void SetState(ETransactionState state)
			{
				State = state;
				OnStateChanged?.Invoke(this, state);
			}
		}
	}
}
