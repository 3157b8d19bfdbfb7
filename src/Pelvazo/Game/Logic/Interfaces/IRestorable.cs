/*
 * Adds memento-based restoring to IChangeTile: a restorability flag, a Restore step taking memento
 * arguments, a finishing call and two events.
 */
using System;

namespace Pelvazo.Game.Logic.Interfaces {
    public interface IRestorable : IChangeTile {
        event EventHandler<MementoEventArgs> Restoring;
        event EventHandler Restored;

        bool IsRestorable {
            get;
        }

        void Restore(MementoEventArgs args);
        void RestoreFinish();
    }
}
