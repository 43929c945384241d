/*
 * Holds the one data tree every scene reads. The first use loads the level content (data.bytes,
 * written by DataBuilder, next to the assembly); records are read from PlayerPrefs by key as they
 * are first used.
 */
using System;
using System.IO;

public class DataContainer<T> where T : class
{
    static T data;

    public static T Data => data ??= Load();

    // No data variant: the editor's files live directly in Assets/Data/text/.
    public static string GetPostfix() => "";

    static T Load()
    {
        using (var s = File.OpenRead(Path.Combine(AppContext.BaseDirectory, "Assets", "Resources", "data.bytes")))
        {
            var d = (T)new DataBuilder().Deserialize(s, null, typeof(T));
            (d as global::Data.Root)?.OnLoaded();
            return d;
        }
    }
}
