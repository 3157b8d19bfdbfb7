/*
 * Event arguments carrying one memento, set once in the constructor; ToString identifies it by
 * hash code and prints nothing there when null.
 */
using System;
using Pelvazo.Game.Logic.Memento;

namespace Pelvazo.Game.Logic.Interfaces {
	public class MementoEventArgs : EventArgs {
		public MementoEventArgs(MementoBase mementoBase) {
			Memento = mementoBase;
		}

		public MementoBase Memento {
			get;
			private set;
		}

		public override string ToString() {
			return $"[MementoEventArgs: instanceId={Memento?.GetHashCode()}]";
		}
	}
}
