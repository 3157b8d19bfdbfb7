/*
 * Where JSON data comes from: bundled Resources or local storage.
 */
using UnityEngine;

namespace SolnoTec.Json
{
    public enum JsonDataSource
    {
        Resources,
        LocalStorage
    }
}
