// Stand-in for Firebase's FirebaseStorage: a bucket whose files are kept in memory.
namespace Firebase.Storage
{
    public class FirebaseStorage
    {
        private string _bucket;

        private FirebaseStorage(string bucket)
        {
            _bucket = bucket;
        }

        public StorageReference RootReference => new StorageReference(_bucket, "");

        public static FirebaseStorage GetInstance(string url)
        {
            var bucket = (url ?? "").TrimEnd('/');
            return new FirebaseStorage(bucket.StartsWith("gs://") ? bucket.Substring(5) : bucket);
        }
    }
}
