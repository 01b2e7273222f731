/*
 * Holds one named surface location as a point on the unit sphere, with a label size and
 * importance. Save and Load persist only loc, name, size and importance; the render references and
 * scale exist only at runtime. SizeComparer orders locations by size.
 */
using System.Collections.Generic;
using UnityEngine;
using Evrerel.MathLib;

namespace Evrerel.Space.Planets {
    public struct PlanetLoc {
        public Vector3 loc;
        public string name;
        public float size;
        public float importance;
        public TextMesh textMesh;
        public BoxCollider collider;
        public SimpleSprite simpleSprite;
        public float scale;

        public PlanetLoc(string name, float lat, float lon) {
            this.name = name;
            // The constructor takes latitude before longitude, but passes them to the converter in
            // longitude, latitude order.
            this.loc = MathEx.LonLatDegToDecart(lon, lat);
            this.size = 50;
            this.importance = 50;
            this.textMesh = null;
            this.simpleSprite = null;
            this.collider = null;
            this.scale = 0;
        }

        /// <summary>
        /// Field order must match Load exactly, because the stream carries no markers to recover
        /// from a mismatch.
        /// </summary>
        internal void Save(System.IO.BinaryWriter writer) {
            writer.Write(loc.x);
            writer.Write(loc.y);
            writer.Write(loc.z);
            writer.Write(name);
            writer.Write(size);
            writer.Write(importance);
        }

        internal void Load(System.IO.BinaryReader reader) {
            loc.x = reader.ReadSingle();
            loc.y = reader.ReadSingle();
            loc.z = reader.ReadSingle();
            name = reader.ReadString();
            size = reader.ReadSingle();
            importance = reader.ReadSingle();
        }

        public struct SizeComparer : IComparer<PlanetLoc> {
            public int Compare(PlanetLoc x, PlanetLoc y) {
                // Sorts ascending by size, with ties broken by importance; a NaN compares as equal
                // to anything.
                if (x.size < y.size) return -1;
                if (x.size > y.size) return 1;
                if (x.importance < y.importance) return -1;
                if (x.importance > y.importance) return 1;
                return 0;
            }
        }
    }
}
