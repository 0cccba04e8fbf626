/*
 * Tracks favorite ids as PlayerPrefs keys; an id counts as a favorite whenever its key exists,
 * whatever its value.
 */
using UnityEngine;

public class FavoriteManager : MonoBehaviour
{
    public static bool Contains(string id)
    {
        return PlayerPrefs.HasKey(id);
    }

    public static void Delete(string id)
    {
        PlayerPrefs.DeleteKey(id);
    }

    public static void Add(string id)
    {
        PlayerPrefs.SetInt(id, 1);
    }
}
