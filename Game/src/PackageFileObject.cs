using UnityEngine;
using System.IO;

public class PackageFileObject : ScriptableObject
{
    public byte[] Content = null;

    /// <summary>
    /// Each access wraps Content in a new stream, so every reader starts at position 0.
    /// </summary>
    public BinaryReader BinaryReader
    {
        get
        {
            MemoryStream memoryStream = new MemoryStream(Content);

            BinaryReader binaryReader = new BinaryReader(memoryStream);

            return binaryReader;
        }
    }
}
