// Stand-in for Google Mobile Ads' AdPosition: where a banner sits on screen.
namespace GoogleMobileAds.Api
{
    public enum AdPosition
    {
        Top,
        Bottom,
        Center
    }
}
