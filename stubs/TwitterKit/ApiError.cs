// Stand-in for Twitter Kit's ApiError: an error code and message from a failed call.
namespace TwitterKit.Unity
{
    public class ApiError
    {
        public ApiError(int code, string message)
        {
            this.code = code;
            this.message = message;
        }

        public int code { get; }
        public string message { get; }

        public override string ToString()
        {
            return "ApiError " + code + ": " + message;
        }
    }
}
