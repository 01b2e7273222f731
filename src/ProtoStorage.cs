/*
 * Keeps a fixed pool of flare objects. Start creates ProtuberanceCount instances from the
 * Protuberance prefab, each linked back to this storage and parented under it. ActivateProto hands
 * out the front inactive flare, and Protuberance.Deactivate returns it through DeactivateProto.
 */
using System.Collections.Generic;
using UnityEngine;
using Evrerel.MathLib;

public class ProtoStorage : MonoBehaviour {
    private Protuberance[] _allProtos;
    private List<Protuberance> _inactiveProtos = new List<Protuberance>();
    public int ProtuberanceCount = 25;

    public void CreateStorage(int count) {
        GameObject protPrefab = (GameObject)Resources.Load("Protuberance");
        _allProtos = new Protuberance[count];
        for (int i = 0; i < _allProtos.Length; i++) {
            GameObject go = Instantiate(protPrefab);
            Protuberance prt = go.GetComponent<Protuberance>();
            prt.protoStorage = this;
            prt.transform.parent = transform;
            _inactiveProtos.Add(prt);
            _allProtos[i] = prt;
        }
    }

    public static ProtoStorage FindOrCreateStorage() {
        ProtoStorage prtStorage = null;
        prtStorage = (ProtoStorage)FindObjectOfType(typeof(ProtoStorage));
        // A newly created storage fills its pool only when its Start runs.
        if (prtStorage) return prtStorage;
        GameObject go = new GameObject("ProtoStorage");
        return go.AddComponent<ProtoStorage>();
    }

    private void Start() {
        CreateStorage(ProtuberanceCount);
    }

    public void ActivateProto(Color clr, Transform parent) {
        // The pool never grows: when every flare is in use, the request is dropped.
        if (_inactiveProtos.Count == 0) return;
        _inactiveProtos[0].Activate(clr, parent);
        _inactiveProtos.RemoveAt(0);
    }

    public void DeactivateProto(Protuberance proto) {
        _inactiveProtos.Add(proto);
    }
}
