/*
 * Indexer fetches the asset the base loader holds under a key, cast to Texture2D.
 */
using RALTAVEL.BlueSquare;
using System;
using UnityEngine;
using Object = UnityEngine.Object;

namespace RALTAVEL.BlueSquare {
    public class BlueSquareGuiLibrary : JITResourceLoader
    {
        public Texture2D this[string Key] { get { return (Texture2D)GetAssetByKey(Key, true); } }
    }
}
