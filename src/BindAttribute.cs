/*
 * Marks a field or property with a path string and a flag for creating the target if missing; the
 * one-argument form leaves the flag false.
 */
using System;

[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
public class BindAttribute : Attribute
{
    public BindAttribute(string path)
    {
        Path = path;
        CreateIfNotExist = false;
    }

    public BindAttribute(string path, bool createIfNotExist)
    {
        Path = path;
        CreateIfNotExist = createIfNotExist;
    }

    public string Path { get; private set; }
    public bool CreateIfNotExist { get; private set; }
}
