// Stand-in for the Firebase Realtime Database (the game's cloud save): raw JSON kept in memory by
// path for the life of the process.
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Firebase.Database
{
    public class FirebaseDatabase
    {
        internal static readonly Dictionary<string, string> values = new Dictionary<string, string>();

        public static FirebaseDatabase DefaultInstance { get; } = new FirebaseDatabase();

        public DatabaseReference GetReference(string path)
        {
            return new DatabaseReference(path);
        }
    }

    public class DatabaseReference
    {
        readonly string path;

        internal DatabaseReference(string path)
        {
            this.path = path;
        }

        public DatabaseReference Child(string pathString)
        {
            return new DatabaseReference(path + "/" + pathString);
        }

        public Task SetRawJsonValueAsync(string jsonValue)
        {
            // Values are kept by exact path string: unlike the real tree-shaped database, a read
            // or write at a parent path neither sees nor replaces values under its children.
            lock (FirebaseDatabase.values) FirebaseDatabase.values[path] = jsonValue;
            return Task.CompletedTask;
        }

        public Task<DataSnapshot> GetValueAsync()
        {
            lock (FirebaseDatabase.values)
            {
                FirebaseDatabase.values.TryGetValue(path, out string json);
                return Task.FromResult(new DataSnapshot(json));
            }
        }
    }

    public class DataSnapshot
    {
        readonly string json;

        internal DataSnapshot(string json)
        {
            this.json = json;
        }

        public string GetRawJsonValue()
        {
            return json;
        }
    }
}
