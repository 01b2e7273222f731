/*
 * Tracks live counts of Control-derived types the same way, in a dictionary kept apart from the
 * one in CountInstance.
 */
using System.Collections.Generic;
using Evrerel.Interface;

public class CountInstanceControl : Control {
	static Dictionary<string,int> instanceCount = new Dictionary<string,int> ();

	// constructor       
	public CountInstanceControl() {
		string thisName = GetType ().Name;
		lock (instanceCount) {
			if (!instanceCount.ContainsKey (thisName)) {
				instanceCount [thisName] = 0;
			}
			instanceCount [thisName]++;
			UnityEngine.Debug.Log (thisName + " constructor count = " + instanceCount [thisName]);
		}
	}

	// destructor
	~CountInstanceControl() {
		string thisName = GetType ().Name;
		lock (instanceCount) {
			// The key exists here, since the constructor of the same object added it.
			instanceCount [thisName]--;
			UnityEngine.Debug.Log (thisName + " destructor count = " + instanceCount [thisName]);
		}
	}
}
