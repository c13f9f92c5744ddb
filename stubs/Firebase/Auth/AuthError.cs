// Stand-in for Firebase's AuthError: the error codes of sign-in failures.
namespace Firebase.Auth
{
    public enum AuthError
    {
        None,
        Failure,
        InvalidCredential,
        InvalidEmail,
        WrongPassword,
        UserNotFound,
        EmailAlreadyInUse,
        CredentialAlreadyInUse
    }
}
