using UnityEngine;

namespace Construct.Model
{
    /// <summary>
    /// One built section of the raft: its construction (Element), grid spot (X, Y, floor Z),
    /// position on the raft and orientation.
    /// </summary>
    public class Section
    {
        public string Uid;
        public string Element;
        public int X;
        public int Y;
        public int Z;
        public Vector3 Position;
        public Air Orientation;
    }
}
