/*
 * Contract letting an object say whether a cut-in is needed.
 */
using UnityEngine;

namespace Pelvazo.Game.Logic.Interfaces
{
    public interface ICutin
    {
        bool NeedCutin();
    }
}
