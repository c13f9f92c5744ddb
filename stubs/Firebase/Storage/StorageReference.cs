// Stand-in for Firebase's StorageReference: a file in a bucket, bytes kept in memory; with no network an
// upload fails.
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;

namespace Firebase.Storage
{
    public class StorageReference
    {
        // File bytes by "bucket/path".
        private static Dictionary<string, byte[]> _files = new Dictionary<string, byte[]>();
        private string _bucket;
        private string _path;

        internal StorageReference(string bucket, string path)
        {
            _bucket = bucket;
            _path = path;
        }

        public StorageReference Child(string name) => new StorageReference(_bucket, (_path + "/" + name).Trim('/'));

        public Task<StorageMetadata> PutBytesAsync(byte[] bytes)
        {
            if (bytes == null || _path.Length == 0)
            {
                return Task.FromException<StorageMetadata>(new FirebaseException(1, "Nothing to upload, or no file name."));
            }

            if (Application.internetReachability == NetworkReachability.NotReachable)
            {
                return Task.FromException<StorageMetadata>(new FirebaseException(2, "No network connection."));
            }

            // Bytes are kept in this process's memory under "bucket/path", where Firebase sends
            // them to the bucket; a copy is stored, so later changes to the caller's array do not
            // reach it.
            _files[_bucket + "/" + _path] = (byte[])bytes.Clone();
            var name = _path.Substring(_path.LastIndexOf('/') + 1);
            return Task.FromResult(new StorageMetadata { Path = _path, Name = name, SizeBytes = bytes.Length });
        }
    }
}
