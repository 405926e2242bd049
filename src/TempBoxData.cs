/*
 * A mutable record of a count, a code and a DateTime, filled by constructor or fields.
 */
using System;

public class TempBoxData
{
    public int count;
    public DateTime time;
    public int code;

    public TempBoxData()
    {
    }

    public TempBoxData(int count, DateTime time, int code)
    {
        this.count = count;
        this.time = time;
        this.code = code;
    }
}
