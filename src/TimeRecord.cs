using UnityEngine;
using System.Collections.Generic;
using SimpleJSON;

/// <summary>
/// 디스크에 기록하는 record.
/// </summary>
public class TimeRecord : SPRecord
{    
    //===============================================
    /// <summary>
    /// Time to live.
    /// </summary>
    public long remainTime;

    /// <summary>
    /// ID와 시간을 기록.
    /// </summary>
    public Dictionary<string, long> m_dicTimeRecord = new Dictionary<string, long>();
    
    //===============================================
    /// <summary>
    /// 생성
    /// </summary>
    /// <param name="filePath">File name.</param>
    /// <param name="remainTime">How long to live.</param>
    public TimeRecord(string filePath = null, long remainTime = -1)
    {        
        // A negative remainTime means HasRecord never expires an entry.
        this.remainTime = remainTime;
        // Either an empty file name or an unset save directory leaves filePath null. save and load
        // then do nothing, and the record is memory-only.
        if(string.IsNullOrEmpty(filePath))
        {
            this.filePath = null;
        }
        else if(string.IsNullOrEmpty(MBGlobal.Instance().TimeRecordSavePath))
        {
            this.filePath = null;
        }
        else
        {
            this.filePath = MBGlobal.Instance().TimeRecordSavePath + filePath;    
        }

        load();
    }
    
    //===============================================
    /// <summary>
    /// 저장
    /// </summary>
    public void Record(string id, long limitTime)
    {
        // The value is stored as given. PassTime subtracts it from MBUtil.UnixTimeNow, so it must
        // be on that same clock.
        if(id == null)
            return;

        if(m_dicTimeRecord.ContainsKey(id))
        {
            // 이미 존재할 경우 갱신.(약간의 방어 코드)
            m_dicTimeRecord[id] = limitTime;
        }
        else
        {
            // 새로운 ID를 추가.
            m_dicTimeRecord.Add(id, limitTime);
        }
        
        save();
    } //end Record...


    /// <summary>
    /// 자식에서 구현.
    /// </summary>
    /// <param name="id">Identifier.</param>
    public override void Record(string id)
    {
        if(id == null)
            return;

        if(m_dicTimeRecord.ContainsKey(id))
        {
            // 이미 존재할 경우 갱신.(약간의 방어 코드)
            m_dicTimeRecord[id] = MBUtil.UnixTimeNow();
        }
        else
        {
            // 새로운 ID를 추가.
            m_dicTimeRecord.Add(id, MBUtil.UnixTimeNow());
        }
        
        save();
    } //end Record...
    
    //===============================================
    /// <summary>
    /// 지우기
    /// </summary>
    public void Remove(long id)
    {        
        // Numeric IDs are keyed by their decimal text, so Remove(42) and Remove("42") reach the
        // same entry.
        Remove("" + id);
    }
    
    
    /// <summary>
    /// 지우기
    /// </summary>
    /// <param name="id">Identifier.</param>
    public void Remove(string id)
    {
        if(m_dicTimeRecord.ContainsKey(id))
        {
            m_dicTimeRecord.Remove(id);
        }
        // The file is rewritten even when the ID was not present.
        save();
    }
    
    //===============================================
    /// <summary>
    /// 자식에서 구현.
    /// 도중에 파일이 훼손 될 경우 내부 기록 날려버리기.
    /// </summary>
    public override void Clear()
    {
        m_dicTimeRecord.Clear();
        save();
    } //end Clear...
    
    //===============================================
    /// <summary>
    /// 지정된 시간내에 유지되고 있는지 확인. 시간 경과에 따른 Clean 기능도 포함.
    /// </summary>
    public bool HasRecord(long id)
    {
        return HasRecord("" + id);
    }
    
    /// <summary>
    /// 지정된 시간내에 유지되고 있는지 확인. 시간 경과에 따른 Clean 기능도 포함.
    /// </summary>
    public bool HasRecord(string id)
    {
        if(id == null)
            return false;

        // PassTime gives -1 for a missing ID. Any negative result, including a stored time later
        // than now, counts as no record.
        long passTime = PassTime(id);
        if(passTime >= 0)
        {
            if(remainTime < 0)
                return true;
            
            // With remainTime 600 and a record at 1000: at 1500 the pass time is 500, so true. At
            // 1600 it is 600, not greater, so the entry is removed and false is returned. That
            // removal reaches the file only at the next save.
            if(remainTime > passTime)
                return true;
            
            // 지정 시간을 지났으면 지움.
            m_dicTimeRecord.Remove(id);
            return false;
        }
        
        return false; // 아예 기록조차 없었다면 false;
    }
    
    //===============================================
    /// <summary>
    /// 지난 시간을 리턴
    /// </summary>
    public long PassTime(long id)
    {
        return PassTime("" + id);
    }
    
    /// <summary>
    /// 지난 시간을 리턴
    /// </summary>
    public long PassTime(string id)
    {
        if(id == null)
            return -1;

        long value = 0;
        // The result is in the units of MBUtil.UnixTimeNow. A missing key gives -1.
        if(m_dicTimeRecord.TryGetValue(id, out value))
            return MBUtil.UnixTimeNow() - value;
        else
            return -1; // 못찾으면 -1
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
            return m_dicTimeRecord.Count;
        }
    }
    
    //===============================================
    /// <summary>
    /// 리스트 해서 리턴
    /// </summary>
    public List<string> List()
    {
        List<string> list = new List<string>();
        // The keys are copied into a new list, so the caller may change the record while walking
        // the list.
        foreach(string id in m_dicTimeRecord.Keys)
        {
            list.Add(id);
        }
        
        return list;
    }
    
    //===============================================
    /// <summary>
    /// 자식에서 구현.
    /// </summary>
    protected override void save()
    {
        if(string.IsNullOrEmpty(filePath))
            return;
        
        JsonWriterWrapper writer = new JsonWriterWrapper();
        writer.WriteObjectStart();
        foreach(KeyValuePair<string, long> kv in m_dicTimeRecord)
        {
            string key = kv.Key;
            long value = kv.Value;
            writer.WritePair(key.ToString(),value.ToString());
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
        
        // Clearing before reading means a missing file yields an empty record.
        m_dicTimeRecord.Clear();
        
        byte[] crypt = SPFileUtil.readFile(filePath);
        if(crypt == null || crypt.Length == 0) return;
        
        byte[] data = SPSecurity.DecryptBytes(crypt, SPSecurity.COMMON_KEY, SPSecurity.COMMON_IV);
        JSONClass node = JSON.Parse(MBUtil.ByteArrayToStr(data)).AsObject;
        if(node == null) return;
        
        foreach( KeyValuePair<string, JSONNode> kv in node.GetDictinary())
        {
            string key = kv.Key;
            long value = 0;
            // An entry whose value is not a whole number is skipped.
            if(!long.TryParse(kv.Value, out value))
                continue;

            m_dicTimeRecord.Add(key, value);
        }

    } //end load...

    /// <summary>
    /// 모든 기록의 경과 시간을 확인하고 지난 것은 지움.
    /// </summary>
    public void AllCheckPassTime()
    {
        // The keys are iterated from a copy because HasRecord can remove entries. Removing from a
        // Dictionary while enumerating its own keys throws.
        foreach(string key in new List<string>(m_dicTimeRecord.Keys))
        {
            HasRecord(key);
        } 
    }
}
