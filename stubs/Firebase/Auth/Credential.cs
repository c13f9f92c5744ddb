// Stand-in for Firebase's Credential: what a sign-in provider hands over.
namespace Firebase.Auth
{
    public class Credential
    {
        // Id is the email, the access token or the server auth code.
        internal string Provider, Id, Secret;

        internal Credential(string provider, string id, string secret)
        {
            (Provider, Id, Secret) = (provider, id, secret);
        }

        public override string ToString() => "Credential(" + Provider + ")";
    }
}
