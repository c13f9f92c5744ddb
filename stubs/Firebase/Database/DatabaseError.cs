// Stand-in for Firebase's DatabaseError: why a listener failed.
namespace Firebase.Database
{
    public class DatabaseError
    {
        public string Message { get; internal set; }
    }
}
