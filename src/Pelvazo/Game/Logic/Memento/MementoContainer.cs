/*
 * Keeps at most one memento per turn number, in a public dictionary keyed by turn.
 */
using System.Collections.Generic;
using UnityEngine;


namespace Pelvazo.Game.Logic.Memento
{
    public class MementoContainer
    {
       public Dictionary<int, MementoBase> dictionary = new Dictionary<int, MementoBase>();

       public void Add(int turn, MementoBase mementoData)
       {
            // A second memento for the same turn replaces the first and logs an error, so the
            // latest snapshot for a turn wins.
            if (dictionary.ContainsKey(turn)){
				dictionary[turn] = mementoData;
                Debug.LogError("Thare is already same data");
            }
            else
                dictionary.Add(turn, mementoData);
       }

       //use to re-trigger effects at this turn
       public MementoBase GetMementoAtTurn(int turn)
       {
            // Reads without removing and returns null for a turn with no entry.
            if (dictionary.ContainsKey(turn))
            {
                return dictionary[turn];
            }
            return null;
       }

       public MementoBase PopMementoAtTurn(int turn)
       {
            // Returns and removes the turn's memento, or null if there is none, so each snapshot
            // can be popped only once.
            if (dictionary.ContainsKey(turn))
            {
                var memento = dictionary[turn];
                dictionary.Remove(turn);
                return memento;
            }
            return null;
       }
    }
}
