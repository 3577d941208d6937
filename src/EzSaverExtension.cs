/*
 * Adds save and load extension methods on IEzSaver that route through FileHelper's keyed in-memory
 * master table, plus a small background work queue. Reads turn every load failure into a fresh
 * default T, and some failure types also create the data directory or delete the stored master
 * file. Queued work runs on one worker thread that peeks each item, runs it, logs any exception
 * and dequeues the item only after its callback returns. StopSaving aborts that thread and empties
 * the queue.
 */
using System;
using System.Threading;
using System.Collections.Generic;
using UnityEngine;
using System.IO.IsolatedStorage;
using System.IO;
using System.Security.Cryptography;

public static class EzSaverExtension
{
    /// <summary>
    /// Stores obj under fileName in FileHelper's RAM table and marks it for a later disk write;
    /// nothing reaches disk during this call.
    /// </summary>
    public static void WriteToFile<T>(this IEzSaver myInterface, T obj, string fileName, bool syncSaveing = false) where T : new()
    {
        FileHelper.WriteToMasterFile(obj, fileName);
    }

    /// <summary>
    /// Bundles the key and the object so both can travel through a single object-typed thread
    /// argument.
    /// </summary>
    class WriteToFileData
    {
        public string fileName;
        public object obj;
        public WriteToFileData(string FileName, object Obj)
        {
            fileName = FileName;
            obj = Obj;
        }
    }
    private static Thread Wacher;
    static ThreadStart py;
    /// <summary>
    /// The object is turned into a JSON string before storing, so the master table holds that
    /// string under the key. A missing directory causes DataPath to be created and the write
    /// retried once; any other error is only logged.
    /// </summary>
    private static void WriteToFilee<T>(object Data)
    {
        WriteToFileData myData = (WriteToFileData)Data;
        try
        {
            FileHelper.WriteToMasterFile(FileHelper.ConvertToJson<T>(myData.obj), myData.fileName);
        }
        catch (DirectoryNotFoundException e)
        {
            Directory.CreateDirectory(FileHelper.DataPath);
            FileHelper.WriteToMasterFile(FileHelper.ConvertToJson<T>(myData.obj), myData.fileName);
        }
        catch (Exception e)
        {
            LogToServer.Log("Save-Load", e.Message + " \n " + e.StackTrace);
        }
    }
    /// <summary>
    /// Outside play mode in the editor nothing is read. Every exception type below ends in new T(),
    /// so callers get a default object instead of an error.
    /// </summary>
    public static T ReadFromFile<T>(this IEzSaver myInterface, string fileName) where T : new()
    {
        if (Application.isEditor && !Application.isPlaying)
        {
            Debug.LogWarning("Tried to load data in edit mode,returned a dummy response");
            return new T();
        }
        try
        {
            return FileHelper.ReadFromMasterFile<T>(fileName);
        }
        catch (FileNotFoundException e)
        {
            return new T();
        }
        catch (IsolatedStorageException e)
        {
            return new T();
        }
        catch (DirectoryNotFoundException e)
        {
            Directory.CreateDirectory(FileHelper.DataPath);
            return new T();
        }
        catch (CryptographicException e)
        {
            // The stored master file is deleted here, so the next WriteToDisk writes a new one
            // from the current tables.
            Debug.LogError(e.Message);
            FileHelper.DeleteMasterFile();
            LogToServer.Log("Save-Load", "Cryptography Exception: " + e.Message + " \n " + e.StackTrace);
            return new T();
        }
        catch (Exception e)
        {
            // Disk-full detection depends on the exception message text; on Android the user also
            // gets a localized toast.
            if (e.Message.Contains("Disk full"))
            {
                LogToServer.Log("Save-Load", e.Message + " \n " + e.StackTrace);
                if (Application.platform == RuntimePlatform.Android)
                    AndroidHelper.Instance.Toast(Localization.Get("DISK_FULL"));
            }
            Debug.LogError(e.Message);
            return new T();
        }
    }

    public static void StopSaving()
    {
        try
        {
            if (Wacher != null && Wacher.IsAlive)
            {
                // Abort can stop the worker in the middle of a callback; the Clear below then
                // drops that item and every pending one.
                Wacher.Abort();
            }
            works.Clear();
        }
        catch (Exception e)
        {
            LogToServer.Log("Save-Load-StopSaving", e.Message + "\n" + e.StackTrace);
        }
    }

    class Work
    {
        public WaitCallback callback;
        public object parameter;
    }
    /// <summary>
    /// Pending work in arrival order; the head item stays queued while it runs.
    /// </summary>
    static Queue<Work> works = new Queue<Work>();
    public static void UpdateSingletonsData()
    {
    }

    private static void QueueWork(WaitCallback callback, object arg)
    {
        works.Enqueue(new Work()
        {
            callback = callback,
            parameter = arg
        });

        // A worker is started when this item is alone in the queue, meaning nothing is being
        // drained, or when the last worker has finished.
        if (works.Count == 1 || !Wacher.IsAlive)
        {
            Wacher = new Thread(() => WorkWacher());
            Wacher.Start();
        }
    }

    /// <summary>
    /// Peek then Dequeue keeps Count above zero while a callback runs, so QueueWork does not start
    /// a second worker during it. A failing callback is logged and the loop continues with the next
    /// item.
    /// </summary>
    private static void WorkWacher()
    {
        while (works.Count > 0)
        {
            Work mWork = works.Peek();
            try
            {
                mWork.callback(mWork.parameter);
            }
            catch (Exception e)
            {
                Debug.LogError(e.Message + "\n" + e.StackTrace);
                LogToServer.Log("Save-Load", e.Message + "\n" + e.StackTrace);
            }
            works.Dequeue();
        };
    }
}
