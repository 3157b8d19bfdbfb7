/*
 * Moves the player marker along a chain of map points with one DOTween sequence, which holds a
 * linear path tween for each pair of neighbouring points. As each segment ends, CurrentStage moves
 * to the point just reached and OnArrivedToMapPoint fires. When the whole sequence completes,
 * moving is cleared and OnArrivedToGoal fires. Starting a new path kills any running one first, so
 * only one sequence drives the player at a time.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using Ease = DG.Tweening.Ease;
using Pelvazo.Map.Logic;

namespace Pelvazo.Map.Ui
{
     public class PlayerUiController
     {
          public delegate void OnArrivedToGoalHandler();

          public delegate void OnArrivedToMapPointHandler();

          private PlayerUi player;
          private Sequence pathSequence;
          /// <summary>
          /// Seconds per waypoint, so a segment's duration grows with how many points it has, not
          /// with its distance.
          /// </summary>
          private float speed = 0.15f;

          public PlayerUiController(PlayerUi player)
          {
               this.player = player;
          }

          public event OnArrivedToMapPointHandler OnArrivedToMapPoint;

          public event OnArrivedToGoalHandler OnArrivedToGoal;

          public bool moving { get; private set; }
          public StageLogic CurrentStage { get; set; }
          public StageLogic TargetStage { get; set; }

          public float FollowPath(List<MapPointUi> path)
          {
               var waypoints = GenerateWaypoints(path);

               if (pathSequence != null && pathSequence.IsActive())
               {
                    pathSequence.Kill();
                    moving = false;
               }

               var pathIndex = 0;
               
               pathSequence = DOTween.Sequence()
                               .OnStart(() => { moving = true; })
                               .OnComplete(() =>
                               {
                                    moving = false;

                                    if (OnArrivedToGoal != null)
                                         OnArrivedToGoal();
                               })
                               ;
               for (int i = 0; i < waypoints.Count; i++)
               {
                    // Example: three connection points plus the destination make 4 waypoints, so
                    // the segment lasts 4 × 0.15 = 0.6 s. The 0.01 s gap after each segment also
                    // counts in the duration returned below.
                    var time = waypoints[i].Length * speed;
                    
                    pathSequence.Append(
                         player.transform.DOLocalPath(waypoints[i], time, PathType.Linear)
                              .SetEase(Ease.Linear)
                              .OnComplete(() =>
                              {
                                   // pathIndex starts at 0, the starting point, so after segment i
                                   // it equals i + 1, the point just reached. A point that is not
                                   // a StageLogic sets CurrentStage to null.
                                   pathIndex++;
                                   CurrentStage = path[pathIndex].MapPoint as StageLogic;
                                   if (OnArrivedToMapPoint != null)
                                        OnArrivedToMapPoint();
                              })
                    ).AppendInterval(0.01f);
               }
               
               return pathSequence.Duration();
          }

          List<Vector3[]> GenerateWaypoints(List<MapPointUi> path)
          {
               var uiWaypoints = new List<List<Vector3>>();

               // A path of n points gives n − 1 segments, so an empty or single-point path gives
               // no waypoints.
               for (int i = 0; i < path.Count - 1; i++)
               {
                    uiWaypoints.Add(new List<Vector3>());

                    if (i < path.Count - 1)
                    {
                         var connectionPath = path[i].GetConnectionToMapPointUi(path[i + 1]);
                         for (int conn = 0; conn < connectionPath.Count; conn++)
                         {
                              // Connection points are positioned relative to the point they leave
                              // from, so that point's local position is added to each. The segment
                              // then ends at the next point's local position.
                              uiWaypoints[i].Add(path[i].transform.localPosition + connectionPath[conn].transform.localPosition);
                         }
                         uiWaypoints[i].Add(path[i + 1].transform.localPosition);
                    }
               }
               var uiGenPath = new List<Vector3[]>();

               foreach (var waypoint in uiWaypoints)
                    uiGenPath.Add(waypoint.ToArray());

               return uiGenPath;
          }
     }
}
