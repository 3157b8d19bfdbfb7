/*
 * Stage node on the world map that stores a MapLogic as its map point and shows the map's Id as
 * its object name and, when a label exists, as its text.
 */
using UnityEngine;
using Pelvazo.Map.Logic;
using Pelvazo.Utils;

namespace Pelvazo.Map.Ui
{
     public class WorldStageUi : MapPointUi
     {
          public MapLogic Map {
               get { return MapPoint as MapLogic; }
               set
               {
                    MapPoint = value;
                    this.name = value.Id.ToString();

                    if (text != null)
                    {
                         this.text.text = value.Id.ToString();
                    }
               }
          }
     }
}
