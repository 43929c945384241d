/*
 * Stand-in for the Firebase Unity SDK's app object (Firebase.FirebaseApp), written from Director.cs:
 * a default instance that exists without setup and can be disposed (the next access makes a new one).
 */
using System;

namespace Firebase
{
    public sealed class FirebaseApp : IDisposable
    {
        static FirebaseApp defaultInstance;

        FirebaseApp()
        {
        }

        public static FirebaseApp DefaultInstance
        {
            get { return defaultInstance ?? (defaultInstance = new FirebaseApp()); }
        }

        public void Dispose()
        {
            if (defaultInstance == this)
                defaultInstance = null;
        }
    }
}
