using System;
using System.Collections.Generic;
using System.Net;
using System.IO;
using System.Threading;
using UnityEngine;

/// <summary>
/// Http下载实现
/// </summary>
public class HttpDownloader : Downloader
{
    public HttpDownloader(string url, string directory)
        : base(url, directory)
    {
    }

    /// <summary>
    /// 初始化下载器
    /// </summary>
    /// <returns></returns>
    protected override bool Init(string url, string directory)
    {
        // An empty URL fails before any directory, file or request is created.
        if (string.IsNullOrEmpty(url))
        {
            return false;
        }
        this.mURL = url;
        this.mDirectory = directory;
        //创建目录
        System.IO.Directory.CreateDirectory(Path.GetDirectoryName(directory));
        //打开文件流（新建或覆盖文件）
        this.mFileStream = new FileStream(directory, FileMode.Create, FileAccess.ReadWrite);
        // This first request has no Range header, so GetTotalSize reads the whole file's
        // Content-Length from its response.
        this.mRequest = WebRequest.Create(this.mURL) as HttpWebRequest;
        this.mRequest.Timeout = this.mTimeout;

        //获取下载文件大小
        this.mTotalSize = GetTotalSize();

        // A size of 0 is also what GetTotalSize returns after all its retries fail, so both cases
        // end the download without starting the thread.
        if (this.mTotalSize == 0L)
        {
            this.mIsFinished = true;
            return false;
        }
       
        //创建缓存空间
        this.mBuffer = new byte[this.mBufferSize];

        
        //开启线程下载
        this.mThread = new Thread(this.DownloadThread);
        this.mThread.Start();
        return true;
    }

    /// <summary>
    /// 下载线程函数
    /// </summary>
    private void DownloadThread()
    {
        // Each pass fetches one chunk. A failed chunk leaves CurrentSize unchanged, so the next
        // pass asks for the same range again, until completion or the retry limit sets
        // mIsFinished.
        while (!this.mIsFinished)
        {
            this.Download();
        }
    }

    /// <summary>
    /// 下载一个Step的文件片段(使用断点续传的方式下载文件，指定CurrentSize可以改变下载进度)
    /// </summary>
    public override void Download()
    {
        if (this.TotalSize == 0)
        {
            mIsFinished = true;
            return;
        }

        long from = this.CurrentSize;
        if (from < 0)
        {
            from = 0;
        }

        // The range is inclusive at both ends. For example, with CurrentSize 1024, Step 1024 and
        // TotalSize 1500, the request is 1024 to 2047, clamped to 1024 to 1499.
        long to = this.CurrentSize + this.Step - 1;
        if (to >= this.TotalSize && this.TotalSize > 0)
        {
            to = this.TotalSize - 1;
        }
        this.Download(from, to);
    }

    /// <summary>
    /// 下载from到to区间的数据
    /// </summary>
    /// <param name="from"></param>
    /// <param name="to"></param>
    protected override void Download(long from, long to)
    {
        ///文件下载完毕
        if (from >= this.TotalSize || this.CurrentSize >= this.TotalSize)
        {
            if (this.mFileStream != null)
            {
                this.mFileStream.Close();
                this.mFileStream.Dispose();
                this.mFileStream = null;
            }

            HttpWebResponse rsp = this.mRequest.GetResponse() as HttpWebResponse;
            rsp.Close();

            this.mIsFinished = true;
            return;
        }

        try
        {
            ///每个片段用新的http请求对象，添加Range头部，文件从from处写起
            this.mRequest = WebRequest.Create(this.mURL) as HttpWebRequest;
            this.mRequest.Timeout = this.mTimeout;
            // A fresh request object is needed for each chunk because each one carries its own
            // Range header.
            this.mRequest.AddRange("bytes", (int)from, (int)to);
            // Writing at the range start, rather than appending, lets a changed CurrentSize resume
            // or redo any part of the file.
            this.mFileStream.Seek(from, SeekOrigin.Begin);

            ///响应
            HttpWebResponse rsp = this.mRequest.GetResponse() as HttpWebResponse;

            if (rsp != null)
            {

                using (Stream stream = rsp.GetResponseStream())
                {
                    int packageLength = 0;
                    int i = stream.Read(this.mBuffer, 0, this.mBuffer.Length);
                    while (i > 0)
                    {
                        this.mFileStream.Write(this.mBuffer, 0, i);
                        packageLength += i;
                        i = stream.Read(this.mBuffer, 0, this.mBuffer.Length);
                    }
                    // Progress grows by the bytes actually received, not by the requested range
                    // length. A short response therefore makes the next chunk start where the data
                    // stopped.
                    this.mCurrentSize += packageLength;
                }
                rsp.Close();
                // Only consecutive failures count toward the limit, because any successful chunk
                // resets the counter.
                this.mRetryCount = 0;
            }
        }
        catch(System.Exception e)
        {
            Debug.LogWarning("Download: " + e.Message + "  file: " + mURL);
            ///连续失败超过重试次数，像获取文件大小失败时一样结束下载
            if (++this.mRetryCount > this.mMaxRetryCount)
            {
                this.mFileStream.Close();
                this.mIsFinished = true;
            }
        }
    }

    /// <summary>
    /// 获取下载文件大小
    /// </summary>
    /// <returns></returns>
    protected override long GetTotalSize()
    {   
        int retryCount = 0;
        while (true)
        {

            try
            {
                // The counter is raised before each attempt, so with a limit of 5 there are six
                // attempts before the loop breaks.
                retryCount++;
                using (System.Net.WebResponse rsp = this.mRequest.GetResponse())
                {
                    return rsp.ContentLength;
                }
            }
            catch (System.Exception e)
            {
                Debug.LogWarning("GetTotalSize: " + e.Message + "  file: " + mURL);
                this.mRequest.Abort();
                this.mRequest = null;
                // The failed request is aborted and replaced so the next attempt starts on a new
                // request with the same timeout.
                this.mRequest = WebRequest.Create(this.mURL) as HttpWebRequest;
                this.mRequest.Timeout = this.mTimeout;
            }
            if (retryCount > this.mMaxRetryCount)
            {
                Debug.LogWarning("GetTotalSize Retry the 5 times." + this.mURL);
                break;
            }
        }
        return 0L;
    }

    private Thread mThread = null;
    private byte[] mBuffer = null;
    private System.Net.HttpWebRequest mRequest = null;
    /// <summary>
    /// HttpWebRequest.Timeout is in milliseconds, and this value is copied onto every request
    /// created here.
    /// </summary>
    public int mTimeout = 12000;///12秒超时
    /// <summary>
    /// This limit is shared by the size lookup and by the chunk retries.
    /// </summary>
    public int mMaxRetryCount = 5;
    private int mRetryCount = 0;
};
