using Advertising.Enums;

namespace Advertising.Interfaces
{
    /// <summary>Shows, hides and destroys the banner ad.</summary>
    public interface IBannerProvider
    {
        void Show(BannerPosition position, int scene = 0);

        void Hide();

        void Destroy();

        int GetBannerHeight();
    }
}
