/*
 * Builds paths and runs file operations over three storage roots: Unity's persistent data path,
 * and the Android app's internal and external files directories, which are looked up through the
 * current activity and cached. Nearly every public operation first turns its path into a concrete
 * one with combinesByType and then calls System.IO. Helpers that call one another pass
 * PathType.Raw, so a path that is already combined is not prefixed twice. Text goes through
 * Definitions.encoding, and cache cleanup is handed to a static Java method in an Android plugin
 * class.
 */
using System.Text;
using System.IO;
using UnityEngine;
using System;

/// <summary>
/// ファイルシステム機能
/// </summary>
public static class FileSystem
{
    /// <summary>
    /// ファイルパス区切り文字列 ( / ファイル名, ディレクトリ名 禁止 )
    /// </summary>
    public const string separator = "/";

    /// <summary>
    /// アプリケーション用の内部格納先
    /// </summary>
    private static string _internalRoot;
    /// <summary>
    /// アプリケーション用の外部格納先
    /// </summary>
	private static string _externalRoot;

    /// <summary>
    /// （ Persistent のパス ）
    /// 全てのアプリケーションから参照可能
    /// </summary>
    public static string root
    {
        get { return Application.persistentDataPath; }
    }
    /// <summary>
    /// アプリケーション用の内部格納先
    /// </summary>
    public static string internalRoot
    {
        get
        {
            // Only a non-null result is cached, so a failed lookup is retried on the next access.
            if (_internalRoot == null)
            {
                // getFilesDir is the app's private internal files directory.
                _internalRoot = getFilePath((activity) => { return activity.Call<AndroidJavaObject>("getFilesDir"); });
            }
            return _internalRoot;
        }
    }
    /// <summary>
    /// アプリケーション用の外部格納先
    /// </summary>
    public static string externalRoot
    {
        get
        {
            if (_externalRoot == null)
            {
                // getExternalFilesDir takes a type argument; null asks for the root of the app's
                // external files directory.
                _externalRoot = getFilePath((activity) => { return activity.Call<AndroidJavaObject>("getExternalFilesDir", null); });
            }
            return _externalRoot;
        }
    }

    /// <summary>
    /// ファイルパスを結合
    /// </summary>
    /// <param name="paths"></param>
    /// <returns></returns>
    public static string combines(params string[] paths)
    {
        StringBuilder sb = new StringBuilder();
        string front = null;
        foreach (string path in paths)
        {
            // A separator is added only when the previous piece does not already end with one, and
            // the next piece's leading separator is not checked: ("a/", "b", "c") gives "a/b/c",
            // but ("a", "/b") gives "a//b".
            if (front != null && !front.EndsWith(separator))
            {
                // 一つ前の文字列が / で終わっていないなら挿入
                sb.Append(separator);
            }
            // 対象のパスを挿入
            sb.Append(path);
            // 今回扱ったパスを保存
            front = path;
        }
        return sb.ToString();
    }

    /// <summary>
    /// Typeで指定されたルートパスを結合
    /// </summary>
    public static string combinesByType(string path, PathType type)
    {
        // Raw passes the path through untouched; Internal and External return null when the
        // Android root could not be found.
        switch (type)
        {
            case PathType.Raw: return path;
            case PathType.Internal: return combinesWithInternalRoot(path);
            case PathType.External: return combinesWithExternalRoot(path);
            case PathType.Default: return combinesWithRoot(path);

            // Any other value is reported as a warning and treated like Default, the persistent
            // data path.
            default:
                {
                    DebugUtil.warning("Unexpected Type: " + type);
                    return combinesWithRoot(path);
                }
        }
    }

    /// <summary>
    /// 既定のルートパス（ Persistent のパス ）を結合
    /// </summary>
    public static string combinesWithRoot(string path)
    {
        // Unlike combines, there is no check for a separator already at either side of the join.
        return root + "/" + path;
    }

    /// <summary>
    /// アプリケーション用の内部格納先を結合
    /// </summary>
    public static string combinesWithInternalRoot(string path)
    {
        string iRoot = internalRoot;
        if (iRoot != null)
        {
            return iRoot + "/" + path;
        }
        return null;
    }

    /// <summary>
    /// アプリケーション用の外部格納先を結合
    /// </summary>
    public static string combinesWithExternalRoot(string path)
    {
        string eRoot = externalRoot;
        if (eRoot != null)
        {
            return eRoot + "/" + path;
        }
        return null;
    }

    /// <summary>
    /// フルパスに加工
    /// </summary>
    public static string toFullPath(string path)
    {
        // Path.GetFullPath resolves a relative path against the process's current directory before
        // backslashes are turned into "/".
        return formatSeparator(Path.GetFullPath(path));
    }

    /// <summary>
    /// セパレータを統一
    /// </summary>
    public static string formatSeparator(string path)
    {
        return path.Replace(@"\", separator);
    }

    /// <summary>
    /// 末尾のセパレータを削除
    /// </summary>
    public static string trimSeparator(string path)
    {
        // Only one trailing separator is removed: "a//" becomes "a/", and "/" becomes the empty
        // string.
        path = formatSeparator(path);
        if (path.EndsWith(separator))
        {
            return path.Substring(0, path.Length - 1);
        }
        return path;
    }

    public static string[] split(string path)
    {
        path = formatSeparator(path);
        string[] ss = path.Split(new string[] { separator });
        // With a separator present, the directory part keeps its trailing "/": "dir/sub/f.txt"
        // gives ["dir/sub/", "f.txt"], and "dir/" gives ["dir/", ""].
        if (ss.Length > 1)
        {
            string fileName = ss[ss.Length - 1];
            return new string[] { path.Substring(0, path.Length - fileName.Length), fileName };
        }
        // A path with no separator is treated as a bare file name: "f.txt" gives ["", "f.txt"].
        return new string[] { string.Empty, path };
    }

    /// <summary>
    /// 比較
    /// </summary>
    public static bool equals(string source, string target, PathType type)
    {
        source = combinesByType(source, type);
        target = combinesByType(target, type);
        // Only Raw paths are expanded to full paths, so a relative and an absolute spelling of the
        // same location compare equal; the other types already start at an absolute root.
        if (type == PathType.Raw)
        {
            source = toFullPath(source);
            target = toFullPath(target);
        }
        source = trimSeparator(source);
        target = trimSeparator(target);
        // The comparison is exact and case-sensitive after one trailing separator is trimmed, so
        // "a/b/" equals "a/b" but "A/b" does not.
        return source == target;
    }

    /// <summary>
    /// ファイル存在チェック
    /// </summary>
    public static bool existsFile(string path, PathType type)
    {
        path = combinesByType(path, type);
        return File.Exists(path);
    }

    /// <summary>
    /// ディレクトリ存在チェック
    /// </summary>
    public static bool existsDirectory(string path, PathType type)
    {
        path = combinesByType(path, type);
        return Directory.Exists(path);
    }

    /// <summary>
    /// ディレクトリ作成
    /// </summary>
    public static void createDirectory(string path, PathType type)
    {
        // Null or empty is ignored. This matters because Path.GetDirectoryName gives an empty
        // string for a bare file name, and prepareDirectory passes that here.
        if (string.IsNullOrEmpty(path))
        {
            return;
        }
        path = combinesByType(path, type);
        if (!Directory.Exists(path))
        {
            Directory.CreateDirectory(path);
        }
    }

    /// <summary>
    /// ディレクトリのコピー
    /// </summary>
    public static bool copyDirectory(string sourceRoot, string targetRoot, PathType type, bool overwriting = true)
    {
        return copyOrMoveDirectory(sourceRoot, targetRoot, type, overwriting, true);
    }

    /// <summary>
    /// ファイルのコピー
    /// </summary>
    public static bool copyFile(string source, string target, PathType type, bool overwriting = true)
    {
        return copyOrMoveFile(source, target, type, overwriting, true);
    }

    /// <summary>
    /// ディレクトリの移動
    /// </summary>
    public static bool moveDirectory(string sourceRoot, string targetRoot, PathType type, bool overwriting = true)
    {
        return copyOrMoveDirectory(sourceRoot, targetRoot, type, overwriting, false);
    }

    /// <summary>
    /// ファイルの移動
    /// </summary>
    public static bool moveFile(string source, string target, PathType type, bool overwriting = true)
    {
        return copyOrMoveFile(source, target, type, overwriting, false);
    }

    /// <summary>
    /// ディレクトリの削除
    /// </summary>
    public static bool deleteDirectory(string path, PathType type)
    {
        path = combinesByType(path, type);
        if (Directory.Exists(path))
        {
            // Directory.Delete without the recursive flag removes only an empty directory; one
            // with contents throws IOException.
            Directory.Delete(path);
            return true;
        }
        return false;
    }

    /// <summary>
    /// ファイルの削除
    /// </summary>
    public static bool deleteFile(string path, PathType type)
    {
        path = combinesByType(path, type);
        if (File.Exists(path))
        {
            File.Delete(path);
            return true;
        }
        return false;
    }

	/// <summary>
	/// ディレクトリ内のファイルを全て削除
	/// </summary>
	/// <param name="path">ディレクトリのパス.</param>
	/// <param name="type">PathType.</param>
	public static void deleteFilesInDirectory(string path, PathType type)
	{
		path = combinesByType(path, type);
		var dir = new DirectoryInfo (path);
		if (!dir.Exists) {
			return;
		}
		// Files are deleted first, then each subdirectory with its contents; the directory itself
		// is kept.
		foreach (var f in dir.GetFiles()) {
			f.Delete();
		}
		foreach (var d in dir.GetDirectories()) {
			d.Delete (true);
		}
	}

    /// <summary>
    /// ファイルからバイト配列として全データを読み込む
    /// </summary>
    /// <param name="path">ファイル名</param>
    public static byte[] readBytes(string path, PathType type)
    {
        path = combinesByType(path, type);
        if (!File.Exists(path))
        {
            // A missing file yields null, not an empty array.
            return null;
        }
        return File.ReadAllBytes(path);
    }

    /// <summary>
    /// ファイルからテキストを読み込む
    /// </summary>
    public static string readText(string path, PathType type)
    {
        path = combinesByType(path, type);
        if (!File.Exists(path))
        {
            return null;
        }
        return File.ReadAllText(path, Definitions.encoding);
    }

    /// <summary>
    /// バイナリデータを書き込む ( ファイルが既に存在している場合は指定したデータに書き換える )
    /// </summary>
    public static void writeBytes(string path, byte[] data, PathType type)
    {
        path = combinesByType(path, type);
        // Parent directories are created first; Raw is passed because path is already combined.
        prepareDirectory(path, PathType.Raw);
        File.WriteAllBytes(path, data);
    }

    /// <summary>
    /// テキストを書き込む ( ファイルが既に存在している場合は指定したテキストに書き換える )
    /// </summary>
    public static void writeText(string path, string data, PathType type)
    {
        path = combinesByType(path, type);
        prepareDirectory(path, PathType.Raw);
        File.WriteAllText(path, data, Definitions.encoding);
    }

    /// <summary>
    /// テキストを書き込み ( ファイルに追加で入力 )
    /// </summary>
    public static void appendText(string path, string data, PathType type)
    {
        path = combinesByType(path, type);
        prepareDirectory(path, PathType.Raw);
        File.AppendAllText(path, data, Definitions.encoding);
    }

    private static void prepareDirectory(string path, PathType type)
    {
        // Path.GetDirectoryName strips the file name, so only the parent chain is created.
        createDirectory(Path.GetDirectoryName(path), type);
    }

    public static bool copyOrMoveDirectory(string sourceRoot, string targetRoot, PathType type, bool overwriting, bool isCopy)
    {
        sourceRoot = combinesByType(sourceRoot, type);
        targetRoot = combinesByType(targetRoot, type);
        createDirectory(targetRoot, PathType.Raw);
        if (!Directory.Exists(sourceRoot)) {
            return false;
        }
        // ファイルのコピー
        foreach (string file in Directory.GetFiles(sourceRoot))
        {
            // The file's own name, so a sourceRoot with or without a trailing separator gives the same.
            string fileName = Path.GetFileName(file);
            // Each file keeps its name under targetRoot, and combines avoids a doubled separator
            // if targetRoot ends with one.
            string target = combines(targetRoot, fileName);
            if (isCopy)
            {
                // With overwriting false, File.Copy throws IOException if the target already
                // exists.
                File.Copy(file, target, overwriting);
            }
            else
            {
                // File.Move will not replace an existing file, so overwriting deletes the target
                // first; without it, an existing target makes the move throw.
                if (overwriting && File.Exists(target))
                {
                    File.Delete(target);
                }
                File.Move(file, target);
            }
        }
        // サブディレクトリのコピー
        foreach (string subDirectory in Directory.GetDirectories(sourceRoot))
        {
            string subDirname = Path.GetFileName(subDirectory);
            string target = combines(targetRoot, subDirname);
            // Recursion passes Raw because subDirectory and target are already full paths; the
            // same copy-or-move choice and overwrite rule apply at every depth.
            copyOrMoveDirectory(subDirectory, target, PathType.Raw, overwriting, isCopy);
        }
        // A move leaves the emptied source folder behind unless it is deleted here.
        if (!isCopy)
        {
            // The non-recursive delete succeeds here because every file has been moved out and
            // every subdirectory was deleted by its own recursive call.
            Directory.Delete(sourceRoot);
        }
        return true;
    }

    public static bool copyOrMoveFile(string source, string target, PathType type, bool overwriting, bool isCopy)
    {
        source = combinesByType(source, type);
        target = combinesByType(target, type);

        if (File.Exists(source))
        {
            // The target's parent directories are created only when the source exists; a missing
            // source returns false without touching the target side.
            prepareDirectory(target, PathType.Raw);
            if (isCopy)
            {
                File.Copy(source, target, overwriting);
            }
            else
            {
                if (overwriting && File.Exists(target))
                {
                    File.Delete(target);
                }
                File.Move(source, target);
            }
            return true;
        }
        return false;
    }

    /// <summary>
    /// キャッシュ削除
    /// </summary>
    /// <param name="elapsedDays">経過日数</param>
    /// <returns> 削除したファイル数を返す </returns>
    public static uint deleteCache(uint elapsedDays = 0)
    {
        uint deletedCount = 0;
        // The external cache is cleared before the internal one, and the two counts are summed.
        deletedCount += deleteCache(CacheType.External, elapsedDays);
        deletedCount += deleteCache(CacheType.Internal, elapsedDays);
        return deletedCount;
    }

    /// <summary>
    /// キャッシュ削除
    /// </summary>
    /// <param name="type">CacheType</param>
    /// <param name="elapsedDays">経過日数</param>
    /// <returns> 削除したファイル数を返す </returns>
    public static uint deleteCache(CacheType type, uint elapsedDays = 0)
    {
        string deleteMethodName = null;
        switch (type)
        {
            case CacheType.Internal:
                deleteMethodName = "getCacheDir";
                break;
            case CacheType.External:
                deleteMethodName = "getExternalCacheDir";
                break;
            // Unknown cache types return 0 before any Java object is created.
            default:
                return 0;
        }

        // The activity, its cache directory File and the plugin class proxy are all disposed when
        // the block exits.
        using (AndroidJavaObject activity = AndroidUtil.currentActivity)
        using (AndroidJavaObject cacheDir = activity.Call<AndroidJavaObject>(deleteMethodName))
        using (AndroidJavaClass jc = new AndroidJavaClass("jp.jalratia.androidutil.AndroidUtil"))
        {
            if (string.IsNullOrEmpty(deleteMethodName))
            {
                return 0;
            }
            // The plugin's static deleteCache does the deletion in Java, given the cache directory
            // File and elapsedDays as an int; its int count is cast to uint.
            int result = jc.CallStatic<int>("deleteCache", cacheDir, (int)elapsedDays);
            return (uint)result;
        }
    }

    public static string getFilePath(Func<AndroidJavaObject, AndroidJavaObject> func)
    {
        return AndroidUtil.processActivity<string>((activity) =>
        {
            // func must return a java.io.File proxy. That proxy is disposed after its absolute
            // path string is read, and processActivity disposes the activity.
            using (AndroidJavaObject filesDir = func(activity))
            {
                return filesDir.Call<string>("getAbsolutePath");
            }
        });
    }
}
