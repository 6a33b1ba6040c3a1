using System;
using Containers;
using Containers.Models;

namespace Survival.Models
{
    /// <summary>
    /// A row of cells; Fire tells the views listening to Changed that its cells changed.
    /// </summary>
    public class Storage : IStorage
    {
        public class Settings
        {
            public int Size;
        }

        public event Action Changed;

        public Storage(Settings settings)
        {
            Cells = new Cell[settings.Size];
            for (var i = 0; i < Cells.Length; i++)
            {
                Cells[i] = new Cell();
            }
        }

        public Cell[] Cells { get; }

        public int Length
        {
            get { return Cells.Length; }
        }

        public void Fire()
        {
            Changed?.Invoke();
        }
    }
}
