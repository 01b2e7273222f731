/*
 * Counts live instances per concrete type by raising a shared per-type-name count in the
 * constructor, lowering it in the finalizer and logging each change.
 */
using UnityEngine;
using System.Collections.Generic;

public class CountInstance : MonoBehaviour {
	/// <summary>
	/// Keyed by GetType().Name, so each subclass has its own entry in this one static map.
	/// </summary>
	static Dictionary<string,int> instanceCount = new Dictionary<string,int> ();

	// constructor       
	public CountInstance() {
		string thisName = GetType ().Name;
		// Locked because finalizers run on a different thread from construction.
		lock (instanceCount) {
			if (!instanceCount.ContainsKey (thisName)) {
				instanceCount [thisName] = 0;
			}
			instanceCount [thisName]++;
			Debug.Log (thisName + " constructor count = " + instanceCount [thisName]);
		}
	}

	// destructor
	~CountInstance() {
		string thisName = GetType ().Name;
		lock (instanceCount) {
			instanceCount [thisName]--;
			Debug.Log (thisName + " destructor count = " + instanceCount [thisName]);
		}
	}
}
