using System.Collections.Generic;
using Construct.Model;

namespace Construct
{
    /// <summary>
    /// The raft constructions of the game, looked up by uid.
    /// </summary>
    public class Constructions
    {
        public List<Construction> List = new List<Construction>();

        public Construction Find(string uid)
        {
            return List.Find(construction => construction.Uid == uid);
        }
    }
}
