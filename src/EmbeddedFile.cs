/*
 * Holds a named file with an id and its content as Base64 text; DecodeContent turns that text back
 * into bytes and throws FormatException if it is not valid Base64.
 */
using System;

internal sealed class EmbeddedFile

{
    private Guid _id;

    private String _name;

    private String _filedatabase64;

    public Guid Id
    {
        get { return _id; }
        set { _id = value; }
    }

    public String Name
    {
        get { return _name; }
        set { _name = value; }
    }

    public String FileDataBase64
    {
        get { return _filedatabase64; }
        set { _filedatabase64 = value; }
    }

    public byte[] DecodeContent()
    {
        return Convert.FromBase64String(FileDataBase64);
    }
}
