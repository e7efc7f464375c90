/*
 * Thin wrappers over Unity's Java bridge for reading Android state: the current activity, its
 * Context view, the device API level and the app's target SDK. Each accessor creates a new Java
 * proxy. Getters that hand one back leave disposal to the caller, while processActivity disposes
 * the activity once the callback returns, so callbacks must not keep it.
 */
using System;
using UnityEngine;

public static class AndroidUtil
{
    public static AndroidJavaClass unityPlayerClass
    {
        get
        {
            // A fresh proxy per call; the caller disposes it, as currentActivity does.
            return new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        }
    }

    public static int apiLevel
    {
        get
        {
            using (var version = new AndroidJavaClass("android.os.Build$VERSION"))
            {
                return version.GetStatic<int>("SDK_INT");
            }
        }
    }

    public static int targetSdkVersion
    {
        get
        {
            return processActivity((activity) =>
            {
                using (var applicationInfo = activity.Call<AndroidJavaObject>("getApplicationInfo"))
                {
                    // Read as a field of the ApplicationInfo object, not through a getter method.
                    return applicationInfo.Get<int>("targetSdkVersion");
                }
            });
        }
    }

    public static AndroidJavaObject currentActivity
    {
        get
        {
            using (var unityPlayer = unityPlayerClass)
            {
                return unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
            }
        }
    }

    public static AndroidJavaObject currentContext
    {
        get
        {
            // The activity proxy is disposed here; the cast result is a separate proxy the caller
            // owns.
            using (var activity = currentActivity)
            {
                // Contextを明示的にキャストしてGetしとかないとActivityContextで取れたりする。
                // 厳密にはApplicationContextじゃないとダメかもしれないが使い勝手はActivityContextのほうがいいと思う
                return activity.cast("android.content.Context");
            }
        }
    }

    public static AndroidJavaObject getClassObject(string className)
    {
        using (var javaClassClass = new AndroidJavaClass("java.lang.Class"))
        {
            // Resolves the class by its fully qualified name through Class.forName; the returned
            // Class proxy is the caller's to dispose.
            return javaClassClass.CallStatic<AndroidJavaObject>("forName", className);
        }
    }

    public static AndroidJavaObject cast(this AndroidJavaObject value, string className)
    {
        using (var classObject = getClassObject(className))
        {
            // Class.cast returns the same Java object typed as className, wrapped in a new proxy.
            return classObject.Call<AndroidJavaObject>("cast", value);
        }
    }

    public static void processActivity(Action<AndroidJavaObject> action)
    {
        using (AndroidJavaObject activity = currentActivity)
        {
            action(activity);
        }
    }

    public static T processActivity<T>(Func<AndroidJavaObject, T> func)
    {
        T result;
        using (AndroidJavaObject activity = currentActivity)
        {
            result = func(activity);
        }
        return result;
    }
}
