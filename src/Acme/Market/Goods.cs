namespace Acme.Market
{
    /// <summary>An offer of the in-game shop, handed to the buy callback of its cell.</summary>
    public class Goods
    {
    }
}
