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
            foreach (var model in List)
            {
                if (model.Uid == uid)
                {
                    return model;
                }
            }

            return null;
        }
    }
}
