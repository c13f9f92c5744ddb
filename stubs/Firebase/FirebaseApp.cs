// Stand-in for Firebase's FirebaseApp: a named app; the default one is "__FIRAPP_DEFAULT".
namespace Firebase
{
    public class FirebaseApp
    {
        private static FirebaseApp _defaultApp = new FirebaseApp("__FIRAPP_DEFAULT");

        private FirebaseApp(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }

        internal static FirebaseApp DefaultApp => _defaultApp;

        public static FirebaseApp Create(AppOptions options, string name)
        {
            return new FirebaseApp(name);
        }
    }
}
