/*
 * Checks UndoService against a 3.5 by 1.125 label holding a text object that reads "A" and a
 * barcode; the label is set as the label service's current label. Rolling back an inner
 * transaction restores the state from before the outermost one. Nested commits become one undo
 * step when the outermost commits. Dispose commits only when the transaction was created to commit
 * on dispose, and Undo and Redo walk the recorded steps.
 */
using System.Collections.Generic;
using DYMO.CrossPlatform.Common.ServiceLocator;
using DYMO.CrossPlatform.Services.Interfaces;
using DYMO.CrossPlatform.Services.ServiceImplementations;
using DYMO.LabelAPI;
using DYMO.LabelAPI.Interfaces;
using Xunit;

namespace DYMO.Core.Tests
{
	/// <summary>
	/// Each test puts a new label in the shared label service, as the start does.
	/// </summary>
	public class UndoServiceTests
	{
		private readonly DYMOLabel _label = new DYMOLabel(3.5f, 1.125f);
		private readonly TextObject _text = new TextObject();
		private readonly BarcodeObject _barcode = new BarcodeObject();
		private readonly UndoService _undo = new UndoService();

		public UndoServiceTests()
		{
			_text.FormattedText.SetString("A");
			_label.LayoutManager.Add(_text);
			_label.LayoutManager.Add(_barcode);
			ServiceLocator.Instance.CreateServiceFromInterface<ILabelService>().Value.CurrentLabel = _label;
		}

		private void Edit(string text)
		{
			DYMOFormattedText formattedText = new DYMOFormattedText();
			formattedText.SetString(text);
			// Edit replaces the whole FormattedText object, while other steps call SetString on
			// it, so both kinds of change are tracked.
			_text.FormattedText = formattedText;
		}

		[Fact]
		public void RollbackRestoresTheObjectsAsTheOutermostTransactionFoundThem()
		{
			LabelObjectLayout layout = _text.Layout;
			ITransaction outer = _undo.CreateTransaction();
			Edit("B");
			ITransaction inner = _undo.CreateTransaction();
			_text.FormattedText.SetString("C");
			_text.Layout = new LabelObjectLayout(1, 1, 1, 1);
			_barcode.AddMapping("Code");
			_label.LayoutManager.Add(new QRCodeObject());
			List<ETransactionState> states = new List<ETransactionState>();
			outer.OnStateChanged += (s, e) => states.Add(e);

			// Rolling back the inner transaction also undoes changes made under the outer one. The
			// text reads "A" again, the original layout instance returns, and the added QR code
			// object is gone; the outer transaction reports Rollbacked once.
			inner.Rollback();

			Assert.Equal("A", _text.FormattedText.ToString());
			Assert.Same(layout, _text.Layout);
			Assert.Equal("", _barcode.Data.Text);
			Assert.Equal(new ILabelObject[] { _text, _barcode }, _label.LayoutManager.LabelObjects);
			Assert.Equal(ETransactionState.Rollbacked, inner.State);
			Assert.Equal(new[] { ETransactionState.Rollbacked }, states);
		}

		[Fact]
		public void NestedTransactionsMakeOneUndoStepWhenTheOutermostCommits()
		{
			ITransaction outer = _undo.CreateTransaction();
			using (_undo.CreateTransaction(true))
			{
				Edit("B");
			}
			using (ITransaction inner = _undo.CreateTransaction(true))
			{
				_barcode.AddMapping("Code");
				inner.Commit();
				Assert.Equal(ETransactionState.Committed, inner.State);
			}
			// Committing inner transactions leaves the outer one pending; after the outer commits,
			// one Undo reverts both edits and one Redo reapplies them.
			Assert.Equal(ETransactionState.Pending, outer.State);
			outer.Commit();

			_undo.Undo();
			Assert.Equal("A", _text.FormattedText.ToString());
			Assert.Equal("", _barcode.Data.Text);
			_undo.Redo();
			Assert.Equal("B", _text.FormattedText.ToString());
			Assert.Equal("Code", _barcode.Data.Text);
		}

		[Theory]
		[InlineData(true, "B")]
		[InlineData(false, "A")]
		public void DisposeCommitsOnlyWhenAskedTo(bool commitOnDispose, string expected)
		{
			ITransaction transaction = _undo.CreateTransaction(commitOnDispose);
			Edit("B");
			transaction.Dispose();

			Assert.Equal(expected, _text.FormattedText.ToString());
			Assert.Equal(commitOnDispose ? ETransactionState.Committed : ETransactionState.Rollbacked, transaction.State);
		}

		[Fact]
		public void UndoAndRedoWalkTheStepsAndSkipTransactionsThatChangedNothing()
		{
			foreach (string text in new[] { "B", "C" })
			{
				using (_undo.CreateTransaction(true))
				{
					Edit(text);
				}
			}
			// This transaction changes nothing, so it adds no step: the first Undo goes from "C"
			// to "B", and the third finds no step left, so the text stays "A".
			_undo.CreateTransaction().Commit();

			_undo.Undo();
			Assert.Equal("B", _text.FormattedText.ToString());
			_undo.Undo();
			Assert.Equal("A", _text.FormattedText.ToString());
			_undo.Undo();
			Assert.Equal("A", _text.FormattedText.ToString());
			_undo.Redo();
			Assert.Equal("B", _text.FormattedText.ToString());

			using (_undo.CreateTransaction(true))
			{
				Edit("D");
			}
			// After a new step, Redo leaves "D": the undone step that set "C" is not reapplied.
			_undo.Redo();
			Assert.Equal("D", _text.FormattedText.ToString());
		}

		[Fact]
		public void UndoRollsBackAPendingTransactionFirst()
		{
			using (_undo.CreateTransaction(true))
			{
				Edit("B");
			}
			ITransaction pending = _undo.CreateTransaction();
			Edit("C");
			ETransactionState? raised = null;
			pending.OnStateChanged += (s, e) => raised = e;

			// Undo first rolls back the pending transaction and then undoes the committed step, so
			// the text goes from "C" to "A".
			_undo.Undo();

			Assert.Equal(ETransactionState.Rollbacked, raised);
			Assert.Equal("A", _text.FormattedText.ToString());
			pending.Commit();
			// Committing the rolled-back transaction does not block Redo, which brings back "B".
			_undo.Redo();
			Assert.Equal("B", _text.FormattedText.ToString());
		}
	}
}
