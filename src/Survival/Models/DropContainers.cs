using System.Collections.Generic;

namespace Survival.Models
{
    /// <summary>
    /// The drop container kinds of the game, looked up by uid.
    /// </summary>
    public class DropContainers
    {
        public List<DropContainerModel> List = new List<DropContainerModel>();

        public DropContainerModel Get(string uid)
        {
            return List.Find(model => model.Uid == uid);
        }
    }
}
