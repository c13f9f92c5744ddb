// Stand-in for Google Play Games' PlayGamesClientConfiguration: what sign-in asks for.
namespace GooglePlayGames.BasicApi
{
    public class PlayGamesClientConfiguration
    {
        public bool IsRequestingAuthCode { get; private set; }
        public bool IsRequestingEmail { get; private set; }
        public bool IsRequestingIdToken { get; private set; }

        public class Builder
        {
            private PlayGamesClientConfiguration _config = new PlayGamesClientConfiguration();

            public Builder RequestServerAuthCode(bool forceRefresh)
            {
                _config.IsRequestingAuthCode = true;
                return this;
            }

            public Builder RequestEmail()
            {
                _config.IsRequestingEmail = true;
                return this;
            }

            public Builder RequestIdToken()
            {
                _config.IsRequestingIdToken = true;
                return this;
            }

            public PlayGamesClientConfiguration Build()
            {
                return (PlayGamesClientConfiguration)_config.MemberwiseClone();
            }
        }
    }
}
