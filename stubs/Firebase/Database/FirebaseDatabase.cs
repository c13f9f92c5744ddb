// Stand-in for Firebase's FirebaseDatabase: the entry to the in-memory JSON tree.
namespace Firebase.Database
{
    public class FirebaseDatabase
    {
        private static FirebaseDatabase _defaultInstance = new FirebaseDatabase();

        private FirebaseDatabase()
        {
        }

        public static FirebaseDatabase DefaultInstance => _defaultInstance;

        public DatabaseReference RootReference => new DatabaseReference("");
    }
}
