// Stand-in for Firebase's ChildChangedEventArgs: the child an event is about.
using System;

namespace Firebase.Database
{
    public class ChildChangedEventArgs : EventArgs
    {
        public DataSnapshot Snapshot { get; internal set; }

        public DatabaseError DatabaseError { get; private set; }
    }
}
