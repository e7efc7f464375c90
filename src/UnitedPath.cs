/*
 * Splits a "group:path" string into its group and path parts; for example, "ui:title" gives group
 * "ui" and path "title".
 */
using UnityEngine;
using UnityEngine.Audio;

public class UnitedPath
{
    public const string separator = ":";
    
    private string _group;
    private string _path;

    public UnitedPath(string group, string path)
    {
        _group = group;
        _path = path;
    }

    public string group {
        get {
            return _group;
        }
    }
    public string path {
        get {
            return _path;
        }
    }

    public static UnitedPath from(string path)
    {
        var splits = path.Split(separator);
        // Only the first two parts are kept. A string without the separator gets a null group and
        // the whole string as its path.
        if (splits.Length > 1) {
            return new UnitedPath(splits[0], splits[1]);
        } else {
            return new UnitedPath(null, path);
        }
    }

}
