/*
 * Provides one lazily created instance that ensures a root GameObject named DynamicQuality exists
 * with a DynamicQualityBehaviour attached, reusing any it finds, and forwards Reset to that
 * behaviour.
 */
using UnityEngine;
using System;


namespace Evrerel
{
    public class DynamicQuality
    {
        GameObject go;
        DynamicQualityBehaviour behaviour;
        public System.Action<int> qualityChange;

        public DynamicQuality()
        {
            if (go == null)
            {
                // The leading slash limits the search to root objects, so a same-named child
                // elsewhere is not picked up.
                go = GameObject.Find("/DynamicQuality");
                if (go == null)
                {
                    go = new GameObject();
                    go.transform.parent = null;
                    go.name = "DynamicQuality";
                    behaviour = go.AddComponent<DynamicQualityBehaviour>();
                    // Only a newly created object is marked to survive scene loads; a found one
                    // keeps whatever setting it had.
                    GameObject.DontDestroyOnLoad(go);
                }
                else
                {
                    behaviour = go.GetComponent<DynamicQualityBehaviour>();
                    if (behaviour == null)
                    {
                        behaviour = go.AddComponent<DynamicQualityBehaviour>();
                    }
                }

            }
        }


        private static DynamicQuality _instance;
        public static DynamicQuality Instance
        {
            get 
            {
                if (_instance == null)
                {
                    _instance = new DynamicQuality();
                }
                return _instance;
            }
        }

        public void Reset()
        {
            if (behaviour != null)
            {
                behaviour.Reset();
            }
        }
    }
}
