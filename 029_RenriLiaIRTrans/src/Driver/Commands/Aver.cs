/*
 * Queue item whose Data is fixed at construction to the ASCII text Aver followed by a form feed.
 */
using System;
using System.Text;
using RenriLia.IRTrans.Driver.Common;

namespace RenriLia.IRTrans.Driver.Commands;

[Serializable]
public class Aver : IRTransQueueItem
{
    public Aver()
    {
        Data = GetBytes();
    }

    public byte[] GetBytes()
    {
        var str = "Aver\f";
        var asciiEncoding = new ASCIIEncoding();
        return asciiEncoding.GetBytes(str);
    }
}
