/*
 * Tracks file transfers by integer id and reports their progress. Download picks an HTTP or
 * local-copy Downloader from the URL prefix, stores it in a shared map under the next id and
 * returns that id. The per-id queries look a downloader up in that map and give a finished answer
 * when the id is absent. GetTotleProgress also drops finished entries from the map, so those ids
 * later read as unknown. Downloader is the abstract base: its constructor runs the subclass Init,
 * and subclasses fill its size, progress and completion fields.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 下载管理器
/// </summary>
public class DownloadManager : MonoBehaviour
{
    //创建并生成Manager
    public DownloadManager()
    {
        // Unity creates the component, and the most recently constructed instance is the one
        // GetSingleton returns.
        msThis = this;
    }

    /// <summary>
    /// 获取DownloadManager单体(禁止外部创建)
    /// </summary>
    /// <returns></returns>
    public static DownloadManager GetSingleton()
    {
        return msThis;
    }

    /// <summary>
    /// 下载一个文件(使用默认的分块下载方式，断点续传)
    /// </summary>
    /// <param name="url"></param>
    /// <param name="path"></param>
    /// <returns></returns>
    public int Download(string url, string path)
    {
        Downloader dl = this.GetDownloader(url, path);
        this.mDownloads.Add(mDownloaderCount, dl);
        // The id is the counter value before the increment, so ids start at 1: the first call
        // returns 1 and the next returns 2.
        return this.mDownloaderCount++;
    }

    /// <summary>
    /// 获取下载进度
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    public float GetProgress(int id)
    {
        Downloader dl;
        if (this.mDownloads.TryGetValue(id, out dl))
        {
            return dl.CurrentProgress;
        }
        // An id never issued, or already removed by GetTotleProgress, reads as 1.
        return 1F;
    }

    /// <summary>
    /// 获取下载状态
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    public bool GetDownloaderState(int id)
    {
        Downloader dl;
        if (this.mDownloads.TryGetValue(id, out dl))
        {
            return dl.IsFinished;
        }
        // Absent ids count as finished, which keeps ids removed by GetTotleProgress reading as
        // done.
        return true;
    }

    /// <summary>
    /// 检查下载
    /// </summary>
    public Downloader GetDownloaderById(int id)
    {
        Downloader dl; 
        if (this.mDownloads.TryGetValue(id, out dl))
        {
            return dl;
        }
        return null;
    }

    public float GetTotleProgress()
    {
        if (this.mDownloads.Count == 0)
        {
            // With nothing tracked, the total is reported as complete.
            return 1;
        }
        this.mFinished.Clear();

        float finished = 0;
        var iter = this.mDownloads.GetEnumerator();
        while (iter.MoveNext())
        {
            if (iter.Current.Value.IsFinished)
            {
                this.mFinished.Add(iter.Current.Key);
                finished++;
            }
        }
        // The ratio covers every entry still held at this call. With 4 tracked and 1 finished it
        // returns 0.25, and the next call sees only 3.
        float progress = finished / this.mDownloads.Count;
        // Removal waits until after the loop because a Dictionary cannot be changed while it is
        // being enumerated.
        for (int i = 0; i < this.mFinished.Count; i++)
        {
            this.mDownloads.Remove(this.mFinished[i]);
        }

        this.mFinished.Clear();
        return progress;
    }
    /// <summary>
    /// 获取下载器
    /// </summary>
    /// <param name="url"></param>
    /// <param name="path"></param>
    /// <returns></returns>
    private Downloader GetDownloader(string url, string path)
    {
        if (url.Substring(0, 7).ToLower() == "http://")
        {
            return new HttpDownloader(url, path);
        }
        return new LocalFileDownloader(url, path);
    }

    private Dictionary<int, Downloader> mDownloads = new Dictionary<int, Downloader>();
    private List<int> mFinished = new List<int>();
    private int mDownloaderCount = 1;
    ///static
    private static DownloadManager msThis = null;
};

/// <summary>
/// 文件下载管理对象
/// </summary>
public abstract class Downloader
{
    public Downloader(string url, string directory)
    {
        // Init is virtual and called here, so a subclass override runs before the subclass
        // constructor body. A false result only logs a warning, and the object is still kept.
        if (!this.Init(url, directory))
        {
            Debug.LogWarning("下载文件时发生错误，请确保网络畅通" + System.IO.Path.GetFileName(url));
        }
    }

    public bool IsFinished
    {
        get
        {
            return this.mIsFinished;
        }
    }

    public long TotalSize
    {
        get
        {
            return this.mTotalSize;
        }
    }
    public long CurrentSize
    {
        get
        {
            return this.mCurrentSize;
        }
    }

    public float CurrentProgress
    {
        get
        {
            if (TotalSize != 0L)
            {
                // A percentage from 0 to 100: 512 of 2048 bytes gives 25.
                return CurrentSize * 100.0F / TotalSize;
            }
            return 0F;
        }
    }
    public string Directory
    {
        get
        {
            return this.mDirectory;
        }
        set
        {
            this.mDirectory = value;
        }
    }
    public long Step
    {
        get
        {
            return this.mStep;
        }
        set
        {
            this.mStep = value;
        }
    }
    protected virtual bool Init(string url, string directory)
    {
        return true;
    }
    public virtual void Download()
    {

    }
    
    protected virtual void Download(long from, long to)
    {

    }
    
    protected virtual long GetTotalSize()
    {
        return 0L;
    }
    public virtual void Release()
    {

    }
    protected string mURL = null;
    protected long mTotalSize = 0L;
    protected string mDirectory = null;
    /// <summary>
    /// 200 KiB, or 204800 bytes.
    /// </summary>
    protected int mBufferSize = 1024 * 200;

    /// <summary>
    /// 20 KiB, or 20480 bytes.
    /// </summary>
    protected long mStep = 1024 * 20;
    protected long mRangeFrom = 0L;
    protected long mCurrentSize = 0L;

    protected bool mIsFinished = false;
    protected System.IO.FileStream mFileStream = null;
};
