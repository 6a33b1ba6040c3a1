namespace Manufactures
{
    /// <summary>
    /// The production part of a drop container, which makes nothing: time passes unused.
    /// </summary>
    public partial class DropContainer
    {
        public int Execute(int delta)
        {
            return delta;
        }

        public int CalculateSteps()
        {
            return -1;
        }

        public void Reset()
        {
            if (Progress != null)
            {
                Progress.Value = 0;
            }
        }

        public bool RecipeIsActual()
        {
            return false;
        }
    }
}
