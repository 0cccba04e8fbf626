/*
 * Keeps string key/value pairs in memory and mirrors them to an encrypted JSON file under the
 * time-record save path. The constructor builds the path and loads the file at once. Record and
 * Clear then rewrite the whole file through save, so disk and memory match after each call. With
 * no file name the record lives in memory only, because save and load both return early on a null
 * path.
 */
using UnityEngine;
using System.Collections.Generic;
using SimpleJSON;

/// <summary>
/// 디스크에 기록하는 record.
/// </summary>
public class DictionaryRecord : SPRecord
{    
    //===============================================
    /// <summary>
    /// 키와 값을 기록.
    /// </summary>
    public Dictionary<string, string> m_dicRecord = new Dictionary<string, string>();
    
    //===============================================
    /// <summary>
    /// 생성
    /// </summary>
    /// <param name="fileName">File name.</param>
    public DictionaryRecord(string fileName = null)
    {
        if(string.IsNullOrEmpty(fileName))
        {
            // A null path marks a memory-only record, and save and load check for it before any
            // file access.
            filePath = null;
        }
        else
        {
            filePath = MBGlobal.Instance().TimeRecordSavePath + fileName;
        }
        
        // Runs after filePath is set, so the path is known when the file is read.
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
            return m_dicRecord.Count;
        }
    }
    
    
    /// <summary>
    /// 자식에서 구현.
    /// </summary>
    public override void Clear()
    {
        // Clearing also saves, so an empty JSON object replaces the file contents.
        m_dicRecord.Clear();
        save();
    }
    //===============================================
    /// <summary>
    /// 자식에서 구현.
    /// 지우는 동작이 겹치므로 의도가 모호해짐.
    /// 2개의 변수 Record를 사용할것.
    /// </summary>
    public override void Record(string id)
    {
        return ;
    }     //end Record...

    /// <summary>
    /// 키와 값을 저장.
    /// </summary>
    public void Record(string key, string value)
    {
        // Overwrites an existing key or adds a new one, so each key appears once.
        if(m_dicRecord.ContainsKey(key))
        {
            m_dicRecord[key] = value;
        }
        else
        {
            m_dicRecord.Add(key, value);            
        }
        // The whole dictionary is rewritten on each call, not just the changed pair.
        save();
    }     //end Record...

    //===============================================
    /// <summary>
    /// 자식에서 구현.
    /// </summary>
    protected override void save()
    {
        if(string.IsNullOrEmpty(filePath))
            return;
        
        JsonWriterWrapper writer = new JsonWriterWrapper();
        // Output is one flat JSON object such as {"a":"1","b":"2"}, the same shape load reads
        // back.
        writer.WriteObjectStart();
        foreach(KeyValuePair<string, string> kv in m_dicRecord)
        {
            writer.WritePair(kv.Key, kv.Value);
        }
        
        writer.WriteObjectEnd();
        
        byte[] data = MBUtil.StrToByteArray(writer.ToString());
        byte[] crypt = SPSecurity.EncryptBytes(data, SPSecurity.COMMON_KEY, SPSecurity.COMMON_IV);
        SPFileUtil.saveFile(crypt,filePath);
    }
    
    //===============================================
    /// <summary>
    /// 자식에서 구현.
    /// </summary>
    protected override void load()
    {
        if(string.IsNullOrEmpty(filePath))
            return;
        
        // Cleared first so a missing or empty file yields an empty record rather than stale pairs.
        m_dicRecord.Clear();
        
        byte[] crypt = SPFileUtil.readFile(filePath);
        if(crypt == null || crypt.Length == 0) return;
        
        byte[] data = SPSecurity.DecryptBytes(crypt, SPSecurity.COMMON_KEY, SPSecurity.COMMON_IV);
        JSONClass node = JSON.Parse(MBUtil.ByteArrayToStr(data)).AsObject;
        // AsObject gives null when the decrypted text is not a JSON object, which leaves the
        // record empty.
        if(node == null) return;
        
        foreach( KeyValuePair<string, JSONNode> kv in node.GetDictinary())
        {
            // Each JSONNode value is converted to its string form as it is stored.
            m_dicRecord.Add(kv.Key, kv.Value);
        }

    } //end load...

}
