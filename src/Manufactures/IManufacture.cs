using Containers.Models;
using Survival.Models;

namespace Manufactures
{
    /// <summary>
    /// What a station makes: the chosen recipe, its input and output cells, its progress, and
    /// Execute that spends elapsed seconds on production and returns the seconds it used.
    /// </summary>
    public interface IManufacture
    {
        StationRecipe Recipe { get; set; }
        Cell[] Input { get; set; }
        Cell[] Output { get; set; }
        LongEntry Progress { get; set; }
        long Estimaged { get; }
        float Percentage { get; }
        int Duration { get; }

        int Execute(int delta);
        int CalculateSteps();
        void Reset();
        bool RecipeIsActual();
    }
}
