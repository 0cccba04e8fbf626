/*
 * Keeps a list of drop-event records, each itself an FMDropEvent, and exposes the first record's
 * URLs and time window. SetData appends a record, and Init empties the list. The URL getters and
 * IsAvaible read only index 0, returning null or false while the list is empty. Instance lazily
 * creates one shared object held in a static field.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class FMDropEvent : Singleton<FMDropEvent> {

	static FMDropEvent _instance = null;


	int m_ndropCnt;

	double m_dStart_date;
	double m_dEnd_date;

	string m_webUrl;
	string m_lobbyUrl;
	string m_dropUrl;
	string m_boardUrl;
	string m_ch_select_url;

	/// <summary>
	/// Each entry is a separate FMDropEvent built by SetData; the getters read the entry's fields,
	/// not the outer object's own ones.
	/// </summary>
	List<FMDropEvent> m_listDropEvent;

	FMDropEvent() 
	{
		Init ();
	}

	public int GetListCnt() {
		if (m_listDropEvent == null)
			return 0;
		return m_listDropEvent.Count;
	}
	public string GetWebUrl() {
		if (m_listDropEvent == null || ( m_listDropEvent != null && m_listDropEvent.Count == 0 ))
			return null;
		return m_listDropEvent [0].m_webUrl;
	}
	public string GetlobbyUrl() {
		if (m_listDropEvent == null || ( m_listDropEvent != null && m_listDropEvent.Count == 0 ))
			return null;
		return m_listDropEvent [0].m_lobbyUrl;
	}
	public string GetdropUrl() {
		if (m_listDropEvent == null || ( m_listDropEvent != null && m_listDropEvent.Count == 0 ))
			return null;
		return m_listDropEvent [0].m_dropUrl;
	}
	public string GetBoardUrl() {
		if (m_listDropEvent == null || ( m_listDropEvent != null && m_listDropEvent.Count == 0 ))
			return null;
		return m_listDropEvent [0].m_boardUrl;
	}
	public string GetchSelectUrl() {
		if (m_listDropEvent == null || ( m_listDropEvent != null && m_listDropEvent.Count == 0 ))
			return null;
		return m_listDropEvent [0].m_ch_select_url;
	}

	public void Init() {
		if (m_listDropEvent == null) {
			m_listDropEvent = new List<FMDropEvent> ();
		}
		m_listDropEvent.Clear ();
	}

	/// <summary>
	/// True only when the first event's start is at or before now and its end is strictly after
	/// now, both compared as local time.
	/// </summary>
	public bool IsAvaible() {
		if (m_listDropEvent == null || m_listDropEvent.Count == 0)
			return false;
		double startDate = m_listDropEvent[0].m_dStart_date;
		double endDate = m_listDropEvent[0].m_dEnd_date;

		if (GetDateTime (startDate) <= System.DateTime.Now && GetDateTime (endDate) > System.DateTime.Now)
			return true;
		return false;
	}
	public static DateTime GetDateTime(double timestamp)
	{
		// The timestamp is seconds since the Unix epoch. This DateTime has unspecified kind, which
		// ToLocalTime treats as UTC, so 86400 becomes one day after the epoch shifted by the local
		// offset.
		DateTime dt = new DateTime(1970, 1, 1, 0, 0, 0, 0);
		dt = dt.AddSeconds(timestamp);
		return dt.ToLocalTime();
	}

	public void SetData( int _dropCnt, double _startData, double _endDate, string _webUrl, string _lobbyUrl, string _dropUrl, string _boardUrl, string _ch_select_url)
	{
		// The new entry's constructor runs Init, giving it its own empty list; entries keep call
		// order, so the first SetData call decides what the getters return.
		FMDropEvent newEvent = new FMDropEvent ();
		newEvent.m_ndropCnt = _dropCnt;
		newEvent.m_dStart_date = _startData;
		newEvent.m_dEnd_date = _endDate;
		newEvent.m_webUrl = _webUrl;
		newEvent.m_lobbyUrl = _lobbyUrl;
		newEvent.m_dropUrl = _dropUrl;
		newEvent.m_boardUrl = _boardUrl;
		newEvent.m_ch_select_url = _ch_select_url;
		m_listDropEvent.Add (newEvent);
		return;
	}

	/// <summary>
	/// Instance 접근자
	/// </summary>
	public static FMDropEvent Instance()
	{
		// Created on first call; every later call returns the same object.
		if (_instance == null)
			{
			_instance = new FMDropEvent();
			}
			
			return _instance;
	}
}
