/*
 * Stores package bytes as an asset and gives a new binary reader at position 0 on each access.
 */
using UnityEngine;
using System.IO;

public class PackageFileObject : ScriptableObject
{
    public byte[] Content = null;

    public BinaryReader BinaryReader
    {
        get
        {
            return new BinaryReader(new MemoryStream(Content));
        }
    }
}
