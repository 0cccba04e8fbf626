/*
 * Holds two lists of channel settings, one for normal mode and one for speed mode, both filled
 * from a server JSON node by SetData. ChannelList picks between them on every read using the speed
 * flag on MBGlobal, while SpeedChannelList and NormalChannelList return a fixed list. SetData
 * handles each section on its own: a section whose key is absent leaves its list as it was, and a
 * present one is cleared and rebuilt. Each channel's skip flag comes from a separate array matched
 * by index.
 */
using System.Collections.Generic;
using UnityEngine;
using SimpleJSON;

public class ChannelInfoManager
{
    /// <summary>
    /// Normal-mode channels, rebuilt from the "channel_info" array.
    /// </summary>
    private List<ChannelInfo> m_channelList ;
    /// <summary>
    /// Speed-mode channels, rebuilt from the "channel_info_speed" array.
    /// </summary>
    private List<ChannelInfo> m_channelList_speed;

    public ChannelInfoManager()
    {
        m_channelList = new List<ChannelInfo>();
        m_channelList_speed = new List<ChannelInfo>();
    }

    /// <summary>
    /// Returns the field itself, read against the MBGlobal speed flag each time, so a caller
    /// holding the result keeps the old mode's list after the flag changes.
    /// </summary>
    public List<ChannelInfo> ChannelList
    {
        get
        {
            if (MBGlobal.Instance().IsSpeed == true)
                return m_channelList_speed;
            else return m_channelList;
        }
    }

    public List<ChannelInfo> SpeedChannelList
    {
        get
        {
            return m_channelList_speed;
        }
    }

    public List<ChannelInfo> NormalChannelList
    {
        get
        {
            return m_channelList;
        }
    }

    public void SetData(JSONNode data)
    {
        // The list is cleared only inside this check, so a payload without "channel_info" keeps
        // the channels from the previous call.
        if (data["channel_info"] != null)
        {
            m_channelList.Clear();


            // Skip flags run parallel to channel_info by index, and a value counts as skip only
            // when it equals 1, e.g. [0,1,2] gives false, true, false.
            List<bool> lst = new List<bool>();
            if (data["no_owner_land_skip"] != null)
            {
                JSONArray skiplist = data["no_owner_land_skip"].AsArray;
                for ( int i = 0; i < skiplist.Count;i++ )
                {
                    lst.Add( skiplist[i].AsInt == 1 );
                }
            }
            else
            {
                // A missing skip array is only logged, and every channel then gets skip false.
                Debug.LogError("No Have ChannelSkip Data");
            }


            for (int i = 0; i < data["channel_info"].Count; i++)
            {
                bool skip = false;

                // A skip array shorter than the channel array leaves the extra channels unskipped,
                // e.g. 2 flags for 4 channels gives false for channels 2 and 3.
                if (lst != null && i < lst.Count)
                {
                    skip = lst[i];
                }

                // The id is cast to eROOM_LEVEL and the other fields are read by name from the
                // same entry.
                m_channelList.Add(new ChannelInfo(
                    (eROOM_LEVEL)data["channel_info"][i]["id"].AsInt,
                    data["channel_info"][i]["seq"].AsInt,
                    data["channel_info"][i]["min"].AsDouble,
                    data["channel_info"][i]["max"].AsDouble,
                    data["channel_info"][i]["bdcard_buff"].AsInt,
                    data["channel_info"][i]["land_buff"].AsInt,
                    data["channel_info"][i]["safe_money"].AsInt,
                    skip,
                    (string)data["channel_info"][i]["name"]));
            }
        }
        // Mirrors the normal section using the _speed keys, and is handled even when the normal
        // section was absent.
        if (data["channel_info_speed"] != null)
        {
            m_channelList_speed.Clear();


            List<bool> lst = new List<bool>();
            if (data["no_owner_land_skip_speed"] != null)
            {
                JSONArray skiplist = data["no_owner_land_skip_speed"].AsArray;
                for (int i = 0; i < skiplist.Count; i++)
                {
                    lst.Add(skiplist[i].AsInt == 1);
                }
            }
            else
            {
                Debug.LogError("No Have ChannelSkip Data");
            }

            for (int i = 0; i < data["channel_info_speed"].Count; i++)
            {
                bool skip = false;

                if (lst != null && i < lst.Count)
                {
                    skip = lst[i];
                }


                m_channelList_speed.Add(new ChannelInfo(
                    (eROOM_LEVEL)data["channel_info_speed"][i]["id"].AsInt,
                    data["channel_info_speed"][i]["seq"].AsInt,
                    data["channel_info_speed"][i]["min"].AsDouble,
                    data["channel_info_speed"][i]["max"].AsDouble,
                    data["channel_info_speed"][i]["bdcard_buff"].AsInt,
                    data["channel_info_speed"][i]["land_buff"].AsInt,
                    data["channel_info_speed"][i]["safe_money"].AsInt,
                    skip,
                    (string)data["channel_info_speed"][i]["name"]));
            }
        }
    }
}
