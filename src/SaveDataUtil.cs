/*
 * Stores save slots as files under save/, with one folder per nonzero slot and a mirror of the
 * same layout under save/backup/. Each part of a SaveData is serialized to JSON with JsonUtility,
 * encrypted with AES behind a three-byte ASCII marker, and written through FileSystem. Saving
 * first copies the current files into the backup folder. Loading falls back to that backup when
 * the main PlayData cannot be read.
 */
using System;
using UnityEngine;
using Encrypt;

public static class SaveDataUtil
{
    public const string root = "save/";
    public const string backupRoot = root + "backup/";

    public const string playDataPath = "PlayData";
    public const string dungeonPlayDataPath = "DungeonPlayData";
    public const string extension = ".sav";
    /// <summary>
    /// Every path in this class resolves against this internal location. copy and write pass
    /// PathType.Internal directly, which is the same value.
    /// </summary>
    private const PathType pathType = PathType.Internal;

    /// <summary>
    /// This marker lets readText tell encrypted files apart from plain JSON.
    /// </summary>
    private static readonly byte[] header = System.Text.Encoding.ASCII.GetBytes("SAV");

    public static void save(SaveData data, uint index = 0)
    {
        // The backup is taken before writing, so it holds the previous save, not the one being
        // written now.
        backup(index);

        write(getPlayDataPath(index), data.playData);
        write(getDungeonPlayDataPath(index), data.dungeonPlayData);
    }
    public static SaveData load(uint index = 0)
    {
        var saveData = new SaveData();

        // DungeonPlayData is read only when PlayData is present, so a slot without PlayData yields
        // no dungeon data either.
        saveData.playData = read<PlayData>(getPlayDataPath(index));
        if (saveData.playData != null) {
            saveData.dungeonPlayData = read<DungeonPlayData>(getDungeonPlayDataPath(index));
        }

        // On failure, the backup files are copied over the main files and then read from the
        // backup paths. If that read also fails, both fields stay null and the empty SaveData is
        // returned.
        if (saveData.playData == null) {
            restore(index);

            saveData.playData = read<PlayData>(getPlayDataPath(index, true));
            if (saveData.playData != null) {
                saveData.dungeonPlayData = read<DungeonPlayData>(getDungeonPlayDataPath(index, true));
            }
        }

        return saveData;
    }

    public static void copy(uint sourceIndex, uint targetIndex)
    {
        var playDataSourcePath = getPlayDataPath(sourceIndex);
        var playDataTargetPath = getPlayDataPath(targetIndex);
        FileSystem.copyFile(playDataSourcePath, playDataTargetPath, PathType.Internal, true);

        var dungeonPlayDataSourcePath = getDungeonPlayDataPath(sourceIndex);
        var dungeonPlayDataTargetPath = getDungeonPlayDataPath(targetIndex);
        // When the source slot has no DungeonPlayData, deleting the target's copy keeps the target
        // from holding dungeon data left over from an older save.
        if (FileSystem.existsFile(dungeonPlayDataSourcePath, PathType.Internal)) {
            FileSystem.copyFile(dungeonPlayDataSourcePath, dungeonPlayDataTargetPath, PathType.Internal, true);
        } else {
            FileSystem.deleteFile(dungeonPlayDataTargetPath, PathType.Internal);
        }
    }
    public static void delete(uint index = 0)
    {
        FileSystem.deleteFile(getPlayDataPath(index), pathType);
        FileSystem.deleteFile(getDungeonPlayDataPath(index), pathType);

        deleteBackup(index);
    }

    public static void backup(uint index = 0)
    {
        syncBackup(getPlayDataPath(index), getPlayDataPath(index, true));
        syncBackup(getDungeonPlayDataPath(index), getDungeonPlayDataPath(index, true));
    }
    public static void restore(uint index = 0)
    {
        syncBackup(getPlayDataPath(index, true), getPlayDataPath(index));
        syncBackup(getDungeonPlayDataPath(index, true), getDungeonPlayDataPath(index));
    }
    
    public static void deleteBackup(uint index = 0)
    {
        FileSystem.deleteFile(getPlayDataPath(index, true), pathType);
        FileSystem.deleteFile(getDungeonPlayDataPath(index, true), pathType);
    }

    // Private -------------------------------------------
    private static string getRoot(bool backup)
    {
        return backup ? backupRoot : root;
    }
    
    private static string getIndexedPath(string name, string extension, uint index, bool backup)
    {
        string path = getRoot(backup);
        if (index > 0) {
            // Slot 0 has no folder and maps to save/PlayData.sav. Slot 3 maps to
            // save/3/PlayData.sav, or to save/backup/3/PlayData.sav for its backup.
            path += index.ToString("###") + "/" + name + extension;
        } else {
            path += name + extension;
        }

        return path;
    }

    private static string getPlayDataPath(uint index, bool backup = false)
    {
        return getIndexedPath(playDataPath, extension, index, backup);
    }
    private static string getDungeonPlayDataPath(uint index, bool backup = false)
    {
        return getIndexedPath(dungeonPlayDataPath, extension, index, backup);
    }

    private static void write<T>(string path, T data) where T : class
    {
        // A null part deletes its file, so the files on disk match the object.
        if (data != null) {
            var text = JsonUtility.ToJson(data);
            writeText(path, text);
        } else {
            FileSystem.deleteFile(path, PathType.Internal);
        }
    }
    private static T read<T>(string path) where T : class
    {
        var text = readText(path);
        if (text != null) {
            // A JSON parse failure is logged and treated as missing data, which lets load fall
            // back to the backup.
            try {
                return JsonUtility.FromJson<T>(text);
            } catch (Exception exception) {
                DebugUtil.warning(exception.StackTrace);
            }
        }
        
        return null;
    }

    private static void syncBackup(string source, string target)
    {
        // Absence is mirrored too: when the source is missing, the target is deleted rather than
        // left holding an old file.
        if (FileSystem.existsFile(source, pathType)) {
            FileSystem.copyFile(source, target, pathType, true);
        } else {
            FileSystem.deleteFile(target, pathType);
        }
    }

    private static void writeText(string path, string text)
    {
        var bytes = encrypt(text);
        // If encryption fails, nothing is written and the existing file stays as it was.
        if (bytes != null && bytes.Length > 0) {
            FileSystem.writeBytes(path, bytes, pathType);
        }
    }
    private static string readText(string path)
    {
        var bytes = FileSystem.readBytes(path, pathType);
        if (bytes != null) {
            var text = decrypt(bytes);

            if (text != null) {
                return text;
            }
        }

        // Falls back to reading the file as plain text, which covers files that are not encrypted
        // or lack the marker.
        return FileSystem.readText(path, pathType);
    }

    private static byte[] encrypt(string text)
    {
        try {
            var bytes = Definitions.encoding.GetBytes(text);

            using (var plaintext = new System.IO.MemoryStream(bytes)) {
                using (var ciphertext = new System.IO.MemoryStream()) {
                    // The marker is written unencrypted in front of the ciphertext, and decrypt
                    // skips over it.
                    ciphertext.Write(header, 0, header.Length);

                    var cipher = new AesEncryptor(128);
                    cipher.encrypt(plaintext, ciphertext);

                    return ciphertext.ToArray();
                }
            }
        } catch (Exception exception) {
            DebugUtil.error(exception.StackTrace);
            return null;
        }
    }
    private static string decrypt(byte[] bytes)
    {
        // A file shorter than the marker, or with different leading bytes, is not treated as
        // encrypted.
        for (int i = 0; i < header.Length; i++) {
            if (i >= bytes.Length || bytes[i] != header[i]) {
                return null;
            }
        }

        try {
            using (var ciphertext = new System.IO.MemoryStream(bytes)) {
                using (var plaintext = new System.IO.MemoryStream()) {
                    var buffer = new byte[header.Length];
                    // Reading the marker moves the stream forward, so decryption starts at the
                    // first ciphertext byte.
                    ciphertext.Read(buffer, 0, buffer.Length);

                    var cipher = new AesEncryptor(128);
                    cipher.decrypt(ciphertext, plaintext);

                    return Definitions.encoding.GetString(plaintext.ToArray());
                }
            }
        } catch (Exception exception) {
            DebugUtil.error(exception.StackTrace);
            return null;
        }
    }
}
