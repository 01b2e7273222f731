using UnityEngine;

#if UNITY_IPHONE

using AOT;
#endif

public class LegacyStoreiOS {
	private static LegacyStoreiOS _instance;
	
	public LegacyStoreiOS() {
	}
	
	public static LegacyStoreiOS Instance {
		get {
			if(_instance == null) {
				_instance = new LegacyStoreiOS();
			}
			return _instance;
		}
	}

}
