/*
 * Ordered list of path markers drawn between two map points.
 */
using System.Collections.Generic;
using Pelvazo.Map.Logic;

namespace Pelvazo.Map.Ui
{
    public class MapPath : List<MapPathPoint>
    {
        
    }
}
