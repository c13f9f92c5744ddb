// Stand-in for Firebase's StorageMetadata: what an upload stored.
namespace Firebase.Storage
{
    public class StorageMetadata
    {
        public string Path { get; internal set; }

        public string Name { get; internal set; }

        public long SizeBytes { get; internal set; }
    }
}
