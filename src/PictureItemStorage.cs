using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Static pool of PictureItem objects parked under one shared storage object while inactive.
/// </summary>
public class PictureItemStorage
{
    private static GameObject storage = new GameObject("PictureStorage");

    private static List<PictureItem> _inactive = new List<PictureItem>();

    public static PictureItem ActivateItem(Transform parent, int id)
    {
        // Items destroyed with their storage by a scene load leave the pool. It grows by one new
        // prefab instance whenever it is empty, so activation never fails for lack of items.
        _inactive.RemoveAll(pic => !pic);
        if (_inactive.Count == 0)
        {
            GameObject picPrefab = (GameObject)Resources.Load("PictureItem");
            GameObject go = GameObject.Instantiate(picPrefab);
            go.transform.parent = GetTransform();
            PictureItem pic = go.GetComponent<PictureItem>();
            _inactive.Add(pic);
        }
        PictureItem item = _inactive[0];
        item.Activate (parent, id);
        _inactive.RemoveAt(0);
        return item;
    }

    public static void DeactivateItem(PictureItem item)
    {
        // The item is not checked against the list, so deactivating it twice adds it to the pool
        // twice.
        _inactive.Add(item);
        item.transform.parent = GetTransform();
    }

    public static Transform GetTransform()
    {
        // The storage object can already be destroyed; then the caller gets null and the item is
        // left with no parent.
        if (storage)
        {
            return storage.transform;
        }
        return null;
    }
}
