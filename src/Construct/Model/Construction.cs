using UnityEngine;

namespace Construct.Model
{
    /// <summary>
    /// A kind of raft section ("ThatchFoundation") and the size of its collider.
    /// </summary>
    public class Construction
    {
        public string Uid;
        public Vector3 Size = Vector3.one;
    }
}
