/*
 * Holds one horizontal band of the map: a container transform plus its vertical extent, kept both
 * in map-local units and in world units derived from that transform.
 */
using System.Collections.Generic;
using UnityEngine;

public class MapScene {
        public float LocalBeginY;
        public float LocalEndY;

        public float WorldBeginY;
        public float WorldEndY;

        public float CheckPointY {
                get {
                        return (WorldBeginY + WorldEndY) / 2.0f;
                }
        }

        public Transform TranRef;

        /// <summary>
        /// The world values are computed once from TranRef at call time, so TranRef must be set
        /// first and later moves of it are not reflected.
        /// </summary>
        public void InitWorldPositionY () {
                Vector2 begin = TranRef.TransformPoint (new Vector2 (0, LocalBeginY));
                WorldBeginY = begin.y;

                Vector2 end = TranRef.TransformPoint (new Vector2 (0, LocalEndY));
                WorldEndY = end.y;
        }
}

public class MapSceneElement {
        public Vector2 Position;
        public List<ThirdObjType> Type = new List<ThirdObjType> ();
}
