/*
 * Remembers, per ID, the value MBUtil.UnixTimeNow returned at the last Record call, and persists
 * these as an encrypted JSON file under the time-record save path. The constructor loads the file.
 * Record and Clear update the dictionary and then rewrite the whole file. IsPassTime compares the
 * stored time with the current time to tell whether a given interval has gone by since that ID was
 * last recorded.
 */
using UnityEngine;
using System.Collections.Generic;
using SimpleJSON;

/// <summary>
/// 디스크에 기록하는 record.
/// </summary>
public class InviteTimeChecker
{
    //===============================================
    /// <summary>
    /// 기록파일 경로
    /// </summary>
    string strFilePath;

    /// <summary>
    /// ID와 시간을 기록.
    /// </summary>
    Dictionary<string, long> m_dicTimeRecord = new Dictionary<string, long>();
    //===============================================
    /// <summary>
    /// caching data
    /// </summary>
    /// <param name="fileName">File name.</param>
    public InviteTimeChecker(string fileName)    
    {
        // The path is always built here, so save and load run whenever the combined string is
        // non-empty.
        strFilePath = MBGlobal.Instance().TimeRecordSavePath + fileName;
        load();
    }

    //===============================================
    /// <summary>
    /// 파일저장
    /// </summary>
    void save()
    {
        if(string.IsNullOrEmpty(strFilePath))
            return;

        JsonWriterWrapper writer = new JsonWriterWrapper();
        writer.WriteObjectStart();
        foreach(KeyValuePair<string, long> kv in m_dicTimeRecord)
        {
            string key = kv.Key;
            long value = kv.Value;
            // Times are written as strings, e.g. 1500 becomes "1500", and load parses them back
            // with long.TryParse.
            writer.WritePair(key.ToString(),value.ToString());
        }

        writer.WriteObjectEnd();

        byte[] data = MBUtil.StrToByteArray(writer.ToString());
        byte[] crypt = SPSecurity.EncryptBytes(data, SPSecurity.COMMON_KEY, SPSecurity.COMMON_IV);
        SPFileUtil.saveFile(crypt,strFilePath);
    }

    
    /// <summary>
    /// 파일 읽기
    /// </summary>
    void load()
    {
        if(string.IsNullOrEmpty(strFilePath))
            return;

        // Cleared before reading so a missing or empty file leaves no old entries.
        m_dicTimeRecord.Clear();

        byte[] crypt = SPFileUtil.readFile(strFilePath);
        if(crypt == null || crypt.Length == 0) return;

        byte[] data = SPSecurity.DecryptBytes(crypt, SPSecurity.COMMON_KEY, SPSecurity.COMMON_IV);
        JSONClass node = JSON.Parse(MBUtil.ByteArrayToStr(data)).AsObject;
        if(node == null) return;

        foreach( KeyValuePair<string, JSONNode> kv in node.GetDictinary())
        {
            string key = kv.Key;
            long value = 0;
            // Values that do not parse as a long are skipped instead of stopping the whole load.
            if(!long.TryParse(kv.Value, out value))
                continue;

            m_dicTimeRecord.Add(key, value);
        }

    } //end load...

        /// <summary>
    /// 저장
    /// </summary>
    public void Record(string id)
    {
        // A null ID is ignored and nothing is saved.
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

        // Persists the updated time immediately after each Record.
        save();
    } //end Record...

    //===============================================
    /// <summary>
    /// 지난시간을 체크 (시간이 지나지 않았으면 false를 리턴)
    /// </summary>
    public bool IsPassTime(string id, long inviteTime)
    {
        // An ID that was never recorded counts as passed.
        if(!m_dicTimeRecord.ContainsKey(id))
        {
            return true;
        }

        // Strictly greater than: stored 1000, inviteTime 300 and now 1300 give 300 > 300, false.
        // At 1301 it is true. Units are those of UnixTimeNow.
        if(MBUtil.UnixTimeNow() - m_dicTimeRecord[id] > inviteTime)
        {
            return true;
        }

        return false;   
    }

    /// <summary>
    /// 기록 지우기
    /// </summary>
    public void Clear()
    {
        // Also saves, leaving an empty JSON object in the file.
        m_dicTimeRecord.Clear();
        save();
    }
}
