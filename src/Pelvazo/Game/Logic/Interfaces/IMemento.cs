/*
 * Contract for undo: Undo takes a move count, UndoFinished receives a MementoBase, and both
 * memento events carry DidMementoEventArgs.
 */
using System;
using Pelvazo.Game.Logic.Memento;

namespace Pelvazo.Game.Logic.Interfaces
{
	public interface IMemento
	{
		event EventHandler<DidMementoEventArgs> Memento;
		event EventHandler<DidMementoEventArgs> DidMemento;

		bool IsMemento { get; }

		MementoContainer MementoContainerInstance { get; set; }

		void Undo(int moveCount);
		void UndoFinished(MementoBase mementoData);
	}
}
