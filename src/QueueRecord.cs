using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using SimpleJSON;

/// <summary>
/// 디스크에 기록하는 record.
/// 먼저 들어온것부터 나가서 기록이 지정 개수를 넘지 않도록.
/// </summary>
public class QueueRecord : SPRecord
{    
    // fiexd size용.
    int size;

    /// <summary>
    /// ID를 기록.
    /// </summary>
    public Queue<string> m_queueRecord = new Queue<string>();
    //===============================================
    /// <summary>
    /// 생성
    /// </summary>
    /// <param name="fileName">File name.</param>
    /// <param name="size">최대 사이즈. 이이상 들어가면 나온다. 0이면 무한대.</param>
    public QueueRecord(string fileName = null, int size = 0)
    {
        // A size of 0 or below means the queue has no limit.
        this.size = size;

        if(string.IsNullOrEmpty(fileName))
        {
            filePath = null;
        }
        else
        {
            filePath = MBGlobal.Instance().TimeRecordSavePath + fileName;
        }
        
        load();
    }
    
    //===============================================
    /// <summary>
    /// Get the count.
    /// </summary>
    /// <value>The count.</value>
    public int Count
    {
        get
        {
            return m_queueRecord.Count;
        }
    }
    
    //===============================================
    /// <summary>
    /// 자식에서 구현.
    /// </summary>
    public override void Clear()
    {
        m_queueRecord.Clear();
        save();
    }


    /// <summary>
    /// 자식에서 구현.
    /// </summary>
    public override void Record(string id)
    {
        if(size > 0)
        {
            // This is a while, not an if, so a queue loaded with more than size entries is cut
            // down here. With size 3 and 5 loaded, three are dequeued, then the new ID brings the
            // count back to 3.
            while (m_queueRecord.Count >= size)
            {
                m_queueRecord.Dequeue();
            }
        }
        
        m_queueRecord.Enqueue(id);
        save();
    } //end Record...
    
    //===============================================
    /// <summary>
    /// 자식에서 구현.
    /// </summary>
    protected override void save()
    {
        if(string.IsNullOrEmpty(filePath))
            return;
        
        JsonWriterWrapper writer = new JsonWriterWrapper();
        // IDs are written oldest first, as the queue enumerates. load enqueues them in that same
        // order, so the dequeue order survives a reload.
        writer.WriteArrayStart();

        foreach(string id in m_queueRecord)
        {
            writer.Write(id);            
        }
        
        writer.WriteArrayEnd();
        
        byte[] data = MBUtil.StrToByteArray(writer.ToString());
        byte[] crypt = SPSecurity.EncryptBytes(data, SPSecurity.COMMON_KEY, SPSecurity.COMMON_IV);
        SPFileUtil.saveFile(crypt,filePath);
    } //end save...
    
    //===============================================
    /// <summary>
    /// 자식에서 구현.
    /// </summary>
    protected override void load()
    {
        if(string.IsNullOrEmpty(filePath))
            return;
        
        // Clearing first keeps a missing or empty file from leaving old IDs in memory.
        m_queueRecord.Clear();
        
        byte[] crypt = SPFileUtil.readFile(filePath);
        if(crypt == null || crypt.Length == 0) return;
        
        byte[] data = SPSecurity.DecryptBytes(crypt, SPSecurity.COMMON_KEY, SPSecurity.COMMON_IV);
        JSONArray node = JSON.Parse(MBUtil.ByteArrayToStr(data)).AsArray;
        if(node == null) return;        

        for(int i=0; i<node.Count; i++)
        {
            // The size limit is not applied on load. It takes effect on the next Record.
            m_queueRecord.Enqueue(node[i]);
        }
        
    } //end load...

}
