using Things.Enums;
using Things.Models.Components;

namespace Things.Models
{
    /// <summary>
    /// Data of one kind of item: look, stack size, use in the hands, kind, what it gives when
    /// consumed, its fuel value and its durability (0: it does not wear).
    /// </summary>
    public class Item
    {
        public ThingType Uid;
        public string Icon;
        public string BackgroundIcon;
        public int StackSize = 1;
        public ThingUse Use;
        public ThingClass Kind;
        public Consume OnConsume = new Consume();
        public int Calorific;
        public int Durability;
    }
}
