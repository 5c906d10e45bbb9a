/*
 * Stores one package version string as a Unity asset.
 */
using UnityEngine;

public class PackageVersionFileObject : ScriptableObject
{
    public string Version;
}
