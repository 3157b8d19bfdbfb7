/*
 * GameProperties copies a list of GameProperty pairs into a dictionary for lookup. Its indexer
 * returns null for an absent key instead of throwing, and its setter adds or overwrites.
 * GetPropertyAs parses a stored value with Unity's JsonUtility and returns default(T) when the key
 * is absent. GameProperty is the serializable key/value pair stored inside entities.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Pelvazo.Game.Data
{
    public class GameProperties
    {
        public Dictionary<string, string> Properties { get; private set; }

        public GameProperties(List<GameProperty> properties)
        {
            this.Properties = new Dictionary<string, string>();

            // A null list leaves an empty dictionary, so lookups on it still work.
            if (properties == null)
                return;

            foreach (GameProperty property in properties)
            {
                // Dictionary.Add throws on a duplicate or null key, so each key may appear only
                // once in the list.
                this.Properties.Add(property.key, property.value);
            }
        }

        public T GetPropertyAs<T>(string key)
        {
            if (!Properties.ContainsKey(key))
                return default(T);

            return JsonUtility.FromJson<T>(this.Properties[key]);
        }

        public string this[string key]
        {
            get
            {
                if (!Properties.ContainsKey(key))
                    return null;
                return this.Properties[key];
            }
            set
            {
                this.Properties[key] = value;
            }
        }

        public bool ContainsKey(string key)
        {
            return this.Properties.ContainsKey(key);
        }

        public override string ToString()
        {
            string properties = string.Empty;
            foreach(string key in this.Properties.Keys)
            {
                // For example, a single pair "spawn"/"key" gives "[GameProperties: (spawn: key)]".
                properties += " (" + key + ": " + this.Properties[key] + ")";
            }
            return string.Format("[GameProperties:{0}]", properties);
        }
    }

    [System.Serializable]
    public class GameProperty
    {
        public string key;
        public string value;

        public GameProperty(string key, string value)
        {
            this.key = key;
            this.value = value;
        }
    }
}
