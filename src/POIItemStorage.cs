/*
 * Pools POIItem labels behind a static instance. FindOrCreateStorage must set that instance before
 * the static ActivateItem or DeactivateItem are called. Items are taken from the front of the
 * inactive list and returned to its end, and idle items are parented under the storage object.
 */
using System.Collections.Generic;
using UnityEngine;

public class POIItemStorage : MonoBehaviour {
    public List<POIItem> inactive = new List<POIItem>();

    private static POIItemStorage storage;

    public static POIItem ActivateItem(Transform parent, Evrerel.Space.Planets.FeatureData data) {
        return storage.ActivateItemInstanced(parent, data);
    }

    public POIItem ActivateItemInstanced(Transform parent, Evrerel.Space.Planets.FeatureData data) {
        // The pool grows by one prefab instance, and only when it is empty. The mesh handler is
        // attached once per instance, so reused items are not subscribed twice.
        if (inactive.Count == 0) {
            GameObject prefab = (GameObject)Resources.Load("POIItem");
            GameObject newItem = (GameObject)Instantiate(prefab);
            newItem.transform.parent = GetTransform();
            POIItem newPOI = newItem.GetComponent<POIItem>();
            newPOI.spriteText.OnUpdateMesh += newPOI.MakeSphericalMesh;
            inactive.Add(newPOI);
        }
        POIItem item = inactive[0];
        item.Activate(parent, data);
        inactive.RemoveAt(0);
        return item;
    }

    public static void DeactivateItem(POIItem item) {
        storage.DeactivateItemInstanced(item);
    }

    public void DeactivateItemInstanced(POIItem item) {
        inactive.Add(item);
        item.transform.parent = GetTransform();
        item.gameObject.SetActive(false);
    }

    public static Transform GetTransform() {
        // Returns null when there is no storage, which leaves reparented items at the scene root.
        if (storage) return storage.transform;
        return null;
    }

    public static void FindOrCreateStorage() {
        storage = (POIItemStorage)FindObjectOfType(typeof(POIItemStorage));
        if (storage == null) {
            GameObject go = new GameObject("POIItemStorage");
            storage = go.AddComponent<POIItemStorage>();
        }
    }
}
