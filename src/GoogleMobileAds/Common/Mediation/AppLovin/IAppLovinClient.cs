/*
 * Mediation contract for starting AppLovin and passing it the user's consent and age-restriction
 * flags.
 */
namespace GoogleMobileAds.Common.Mediation.AppLovin
{
    public interface IAppLovinClient
    {
        void Initialize();

        void SetHasUserConsent(bool hasUserConsent);

        void SetIsAgeRestrictedUser(bool isAgeRestrictedUser);
    }
}
