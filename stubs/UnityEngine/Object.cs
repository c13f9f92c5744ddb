// Stand-in for Unity's UnityEngine.Object: names, Unity's null check for destroyed objects,
// Instantiate, Destroy and FindObjectOfType.
namespace UnityEngine
{
    public class Object
    {
        private string _name;
        internal bool IsDestroyed;

        public virtual string name
        {
            get { return _name; }
            set { _name = value; }
        }

        public static bool operator ==(Object x, Object y)
        {
            var xNull = (object)x == null || x.IsDestroyed;
            var yNull = (object)y == null || y.IsDestroyed;
            if (xNull || yNull)
            {
                return xNull && yNull;
            }
            return ReferenceEquals(x, y);
        }

        public static bool operator !=(Object x, Object y)
        {
            return !(x == y);
        }

        public override bool Equals(object other)
        {
            return other == null ? IsDestroyed : ReferenceEquals(this, other);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public override string ToString()
        {
            return name + " (" + GetType().FullName + ")";
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return Cloner.Clone(original, null);
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return Cloner.Clone(original, parent);
        }

        public static void Destroy(Object obj, float t = 0f)
        {
            Scene.Destroy(obj, t);
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (var gameObject in Scene.Objects)
            {
                if (gameObject.activeInHierarchy && gameObject.GetComponent<T>() is T found)
                {
                    return found;
                }
            }
            return null;
        }
    }
}
