// Stand-in for Firebase's AppOptions: the settings of an app.
namespace Firebase
{
    public class AppOptions
    {
        public string ApiKey { get; set; }

        public string AppId { get; set; }

        public string ProjectId { get; set; }
    }
}
