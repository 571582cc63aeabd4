/*
 * Serializable set of three app-name string lists, with a method that rewrites every entry of all
 * three arrays to lowercase in place.
 */
using BRAROZA;
using RALTAVEL.BlueSquare;
using System;
using System.Xml.Serialization;
using UnityEngine;
using Object = UnityEngine.Object;

namespace RALTAVEL.BlueSquare {
    [Serializable]
    public class BlackListData {
        public int version;
        public String[] ExceptionAppNames;
        public String[] MatchingAppNames;
        public String[] ContainingAppWordsCS;

        /// <summary>
        /// Walks each array from its last index down to 0. Calling it again changes nothing, and a
        /// null array or a null element throws.
        /// </summary>
        public void ToLower () {
            int i = ExceptionAppNames.Length;
            while ( --i > -1 ) {
                ExceptionAppNames[i] = ExceptionAppNames[i].ToLower();
            }
            i = MatchingAppNames.Length;
            while ( --i > -1 ) {
                MatchingAppNames[i] = MatchingAppNames[i].ToLower();
            }
            i = ContainingAppWordsCS.Length;
            while ( --i > -1 ) {
                ContainingAppWordsCS[i] = ContainingAppWordsCS[i].ToLower();
            }
        }
    }

}
