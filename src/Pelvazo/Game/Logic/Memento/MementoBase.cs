/*
 * Empty common base so every kind of memento fits in MementoContainer.
 */
using UnityEngine;

namespace Pelvazo.Game.Logic.Memento
{
    public class MementoBase
    {

       
    }
}
