using Containers.Models;

namespace Containers
{
    /// <summary>
    /// A fixed row of cells that a container display shows.
    /// </summary>
    public interface IStorage
    {
        int Length { get; }
        Cell[] Cells { get; }
    }
}
