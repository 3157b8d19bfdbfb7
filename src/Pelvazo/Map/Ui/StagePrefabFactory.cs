/*
 * Groups the inspector-assigned stage prefabs by StageType in Awake, then instantiates a matching
 * prefab on request. CreateStagePrefab returns the first entry of the requested type whose
 * Variation matches case-insensitively, and otherwise logs a warning and returns null. Awake must
 * have run before any call.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using Pelvazo.Map.Logic;

namespace Pelvazo.Map.Ui {
    public class StagePrefabFactory : MonoBehaviour {

        public StagePrefab[] Prefabs;
        private Dictionary<StageType, List<StagePrefab>> prefabs;

        void Awake() {
            prefabs = new Dictionary<StageType, List<StagePrefab>>();
            for (int i = 0; i < Prefabs.Length; i++) {
                var stageType = Prefabs[i].StageType;
                // The first prefab seen for a type creates its list, and later ones are appended
                // in array order.
                if (!prefabs.ContainsKey(stageType))
                {
                    prefabs.Add(stageType, new List<StagePrefab>());
                }

                prefabs[stageType].Add(Prefabs[i]);
            }
        }

        public GameObject CreateStagePrefab(StageType stageType, string variation = "default")
        {
            if (prefabs.ContainsKey(stageType)) {
                var stagePrefabs = prefabs[stageType];
                foreach (StagePrefab prefab in stagePrefabs)
                {
                    // Both sides are lowercased, so "Default" matches "default".
                    if (prefab.Variation.ToLowerInvariant() == variation.ToLowerInvariant())
                    {
                        // When entries share a type and variation, the first one in Prefabs is
                        // used.
                        return Instantiate(prefab.Prefab);
                    }
                }
            }

            Debug.LogWarning("TODO: Remove this warning, if it ever happens game is broken! Unable to instantiate stage Prefab: "
                            + stageType + ", " + variation);

            return null;
        }
    }
}
