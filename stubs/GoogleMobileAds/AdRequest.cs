// Stand-in for the Google Mobile Ads SDK: AdRequest and its Builder (the request carries nothing here).
namespace GoogleMobileAds.Api
{
    public class AdRequest
    {
        private AdRequest()
        {
        }

        public class Builder
        {
            public AdRequest Build()
            {
                return new AdRequest();
            }
        }
    }
}
