/*
 * MemoryStream whose Close does nothing while AllowClose is false, so the stream stays usable
 * after a caller tries to close it.
 */
using System.IO;

public class NpoiMemoryStream : MemoryStream
{
    public NpoiMemoryStream()
    {
        AllowClose = true;
    }

    public bool AllowClose { get; set; }

    public override void Close()
    {
        if (AllowClose)
        {
            base.Close();
        }
    }
}
