using System.IO;

namespace JsonFx.Json
{
    public interface IJsonFileSystem
    {
        string Read(string name);
    }

    // The editor's reads of the level files (EditSceneHandler): a name without its extension goes to the
    // file system set here; a missing file is a FileNotFoundException.
    public static class JsonFileSystem
    {
        static IJsonFileSystem fileSystem;

        public static bool HasVaileFileSystem()
        {
            return fileSystem != null;
        }

        public static void SetFileSystem(IJsonFileSystem fs)
        {
            fileSystem = fs;
        }

        public static string Read(string name)
        {
            if (fileSystem == null) SetFileSystem(new ResourceFileSystem());
            return fileSystem.Read(name);
        }
    }
}

// Reads the editor's text files from the folder it writes them to: Assets/Data/text/{postfix/}.
public class ResourceFileSystem : JsonFx.Json.IJsonFileSystem
{
    public string Read(string name)
    {
        string postfix = DataContainer<Data.Root>.GetPostfix();
        string path = "Assets/Data/text/" + (string.IsNullOrEmpty(postfix) ? "" : postfix + "/") + name + ".txt";
        if (!File.Exists(path)) throw new FileNotFoundException("No level file", path);
        return File.ReadAllText(path);
    }
}
