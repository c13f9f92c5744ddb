// Stand-in for Google Mobile Ads' AdSize: a banner's size in dp.
namespace GoogleMobileAds.Api
{
    public class AdSize
    {
        public AdSize(int width, int height)
        {
            Width = width;
            Height = height;
        }

        public static AdSize Banner => new AdSize(320, 50);
        public static AdSize MediumRectangle => new AdSize(300, 250);

        public int Width { get; }
        public int Height { get; }
    }
}
