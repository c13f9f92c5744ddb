// Stand-in for Firebase's FirebaseException: an error with a numeric code.
using System;

namespace Firebase
{
    public class FirebaseException : Exception
    {
        public FirebaseException(int code, string message) : base(message)
        {
            ErrorCode = code;
        }

        public int ErrorCode { get; private set; }
    }
}
