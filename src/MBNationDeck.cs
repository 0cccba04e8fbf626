using System.Collections.Generic;
using UnityEngine;

// 적산 가로 호출을 국가 코드로만 검색 하기 위해서 데이터를 따로 저장

public static class MBNationDeck
{
    /// <summary>
    /// Nation codes in four groups of seven in board line order; index 0 to 6 is line one, and so
    /// on.
    /// </summary>
    private static List<int> _nationList = new List<int>();
    public static List<int> nationList
    {
        get
        {
            // Built lazily on first read. The guard inside the setup also stops it being added to
            // twice.
            if (_nationList.Count == 0)
            {
                SetupNationList();
            }

            return _nationList;
        }
    }


    private static void SetupNationList()
    {
        if (_nationList.Count > 0)
        {
            return;
        }

        //첫번째 줄
        _nationList.Add(10); // 남 코리아
        _nationList.Add(6);  // 베 네수엘라
        _nationList.Add(3);  // 영 국
        _nationList.Add(41); // 그리스
        _nationList.Add(43); // 스위스
        _nationList.Add(23); // 오스트레일리아
        _nationList.Add(2);  // 브 라질

        //두번째 줄
        _nationList.Add(39); // 싱가폴
        _nationList.Add(37); // 캐나다
        _nationList.Add(14); // 이집트
        _nationList.Add(32); // 스페인   
        _nationList.Add(29); // UAE
        _nationList.Add(28); // 사우디
        _nationList.Add(26); // 텐마크

        //세번째 줄
        _nationList.Add(19); // 터키
        _nationList.Add(22); // 포르투갈
        _nationList.Add(20); // 네델란드
        _nationList.Add(17); // 노르웨이
        _nationList.Add(38); // 중국
        _nationList.Add(15); // 모로코
        _nationList.Add(16); // 멕시코

        // 네번째 줄
        _nationList.Add(36); // 인도
        _nationList.Add(1);  // 일 본
        _nationList.Add(5);  // 이탈리아
        _nationList.Add(4);  // 프랑스
        _nationList.Add(7);  // 핀란드
        _nationList.Add(9);  // 홍 콩
        _nationList.Add(42); // 스웨덴
    }

    // 국가 코드로 리스트의 인덱스를 구합니다.
    public static int GetIndex(int nationCode)
    {
        for (int i = 0; i < nationList.Count; i++)
        {
            if (nationList[i] == nationCode)
            {
                return i;
            }
        }
        // Returns -1 when the code is not in the list.
        return -1;
    }

    public static int GetIndex(MB_NATION nationCode)
    {
        return GetIndex((int)nationCode);
    }

    // 리스트 인덱스로 국가 코드를 구함니다.
    public static int GetNationCode(int index)
    {
        if (0 <= index && index < nationList.Count)
        {
            return nationList[index];
        }

        // Returns 0 for an index out of range.
        return 0;
    }

    public static bool Contanins(MB_NATION nationCode)
    {
        for (int i = 0; i < nationList.Count; i++)
        {
            if (nationList[i] == (int)nationCode)
            {
                return true;
            }
        }

        return false;
    }

    public static bool IsValidIndex(int index)
    {
        if (0 <= index && index < nationList.Count)
        {
            return true;
        }

        return false;
    }
}
