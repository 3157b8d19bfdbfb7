/*
 * Wraps a memento snapshot for an event. ToString prints its hash code, not its contents, and
 * leaves that slot empty when the memento is null.
 */
using System;
using Pelvazo.Game.Logic.Memento;

namespace Pelvazo.Game.Logic.Interfaces
{
    public class DidMementoEventArgs : EventArgs
    {
        public DidMementoEventArgs (MementoBase mementoData)
        {
            MementoData = mementoData;
        }

        public MementoBase MementoData {get; private set;}

         public override string ToString ()
        {
            return string.Format ("[MementoEventArgs: instanceId={0}]", MementoData?.GetHashCode());
        }
    }

}
