// Stand-in for Google Mobile Ads' AdSize: a banner's size.
namespace GoogleMobileAds.Api
{
    public class AdSize
    {
        public static AdSize MediumRectangle => new AdSize();
    }
}
