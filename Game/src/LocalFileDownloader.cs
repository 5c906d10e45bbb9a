/*
 * Copies a local source file to a destination path during construction, because the base
 * constructor calls Init. It then sets both sizes to the file length, so progress reads 100 and
 * the job is finished at once.
 */
using System.IO;
/// <summary>
/// 本地文件下载器（文件拷贝）
/// </summary>
public class LocalFileDownloader : Downloader
{
    public LocalFileDownloader(string url, string directory)
        : base(url, directory)
    {
    }
    protected override bool Init(string url, string directory)
    {
        if (string.IsNullOrEmpty(url))
        {
            return false;
        }
        this.mURL = url;
        this.mDirectory = directory;
        // The directory argument is the destination file path: its parent folder is created, and
        // an existing file there is overwritten.
        System.IO.Directory.CreateDirectory(Path.GetDirectoryName(directory));
        File.Copy(url, directory, true);
        this.mIsFinished = true;
        this.mTotalSize = GetTotalSize();
        this.mCurrentSize = this.mTotalSize;
        this.mIsFinished = true;
        return true;
    }

    public override void Download()
    {

    }
    protected override void Download(long from, long to)
    {

    }
    protected override long GetTotalSize()
    {
        FileInfo fInfo = new FileInfo(this.mURL);
        return fInfo.Length;
    }
}
