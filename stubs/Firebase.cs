// Stand-in for the Firebase Unity SDK (Firebase, Firebase.Database, Firebase.Unity.Editor), with no
// network: the database keeps the values written under their paths in memory.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Firebase
{
    public class FirebaseApp
    {
        public static FirebaseApp DefaultInstance { get; } = new FirebaseApp();

        public string DatabaseUrl { get; internal set; }
    }
}

namespace Firebase.Unity.Editor
{
    public static class FirebaseEditorExtensions
    {
        public static void SetEditorDatabaseUrl(this FirebaseApp app, string databaseUrl) => app.DatabaseUrl = databaseUrl;
    }
}

namespace Firebase.Database
{
    public class FirebaseDatabase
    {
        public static FirebaseDatabase DefaultInstance { get; } = new FirebaseDatabase();

        /// <summary>The raw JSON values written, by path.</summary>
        public readonly Dictionary<string, string> values = new Dictionary<string, string>();
        internal int pushed;

        public DatabaseReference RootReference => new DatabaseReference(this, "");
    }

    public class DatabaseReference
    {
        readonly FirebaseDatabase database;
        readonly string path;

        internal DatabaseReference(FirebaseDatabase database, string path)
        {
            this.database = database;
            this.path = path;
        }

        public DatabaseReference Child(string pathString) => new DatabaseReference(database, path == "" ? pathString : path + "/" + pathString);

        /// <summary>A child under a new unique key.</summary>
        public DatabaseReference Push() => Child("-" + (++database.pushed).ToString("D8"));

        public Task SetRawJsonValueAsync(string jsonValue)
        {
            database.values[path] = jsonValue;
            Console.WriteLine("Database: " + path + " = " + jsonValue);
            return Task.CompletedTask;
        }
    }
}
