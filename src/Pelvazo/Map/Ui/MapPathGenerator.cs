/*
 * Draws the dotted connections from one map point to each of its linked points and records them in
 * that point's pathDic, keyed by the linked logic point. GenerateConnections rebuilds a "Paths"
 * child under the point. GenerateConnection then fills one "Path" child per link with evenly
 * spaced prefab copies, keeping clear of both end circles.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Pelvazo.Map.Ui
{
    public class MapPathGenerator
    {
        public static void GenerateConnections(MapPathPoint PATHPOINT_PREFAB, MapPointUi mapPointUi)
        {
            var link = mapPointUi.transform.Find("Paths");
            if (link != null)
            {
                // Unity's Destroy takes effect at the end of the frame, so the old "Paths" object
                // can still exist beside the new one until then.
                UnityEngine.Object.Destroy(link.gameObject);
            }

            // Parent path
            var rootContainer = new GameObject();
            rootContainer.transform.SetParent(mapPointUi.transform, false);
            rootContainer.name = "Paths";

            // The dictionary is replaced rather than cleared, so entries from an earlier call are
            // dropped.
            mapPointUi.pathDic = new Dictionary<Logic.MapPointLogic, MapPath>();

            for (int i = 0; i < mapPointUi.MapPoint.Links.Count; i++)
            {
                var link1 = mapPointUi.MapPoint.Links[i];
                mapPointUi.pathDic[link1] = GenerateConnection(rootContainer, PATHPOINT_PREFAB, mapPointUi.MapPoint, link1);
            }
        }

        private static MapPath GenerateConnection(GameObject rootContainer, MapPathPoint PATHPOINT_PREFAB, Logic.MapPointLogic point, Logic.MapPointLogic link)
        {
            // Map path
            var container = new GameObject();
            container.transform.SetParent(rootContainer.transform, false);
            container.name = "Path";

            int radius = 25;
            int step = 25;

            // Grid coordinates are scaled by MapUi.tileSize into the same units the stages use.
            Vector2 start = new Vector3(point.X * MapUi.tileSize, point.Y * MapUi.tileSize);
            Vector2 end = new Vector3(link.X * MapUi.tileSize, link.Y * MapUi.tileSize);
            Vector2 direction = end - start;

            // Remove the radius of the source and destination point
            direction -= direction.normalized * radius * 2;

            // Calculate the newlength and draw path
            float newDistance = direction.magnitude;
            int numberSteps = (int) Mathf.Round(newDistance / step);
            // For example, with a 300 unit gap the trimmed length is 250, which gives
            // round(250/25) = 10 points. The step is 250/11, about 22.7, so the first point sits
            // at about 47.7 from the source and the last point sits about 47.7 from the
            // destination.
            float stepSize = newDistance / (numberSteps + 1);

            var path = new MapPath();
            // Start at 1 because the first point starts after moving away a circle radius
            for (int n = 1; n <= numberSteps; n++) {
                MapPathPoint pathPoint = UnityEngine.Object.Instantiate (PATHPOINT_PREFAB);
                pathPoint.name = "Point" + n;
                pathPoint.transform.SetParent(container.transform);
                // The point is reset to the source point's origin before it is moved, because
                // SetParent without false keeps the prefab's world position.
                pathPoint.transform.localPosition = Vector3.zero;
                pathPoint.transform.Translate(direction.normalized * stepSize * n);
                // The extra radius shift keeps the first point outside the source circle.
                pathPoint.transform.Translate(direction.normalized * radius);
                pathPoint.gameObject.SetActive (true);

                path.Add(pathPoint);
            }

            return path;
        }
    }
}
