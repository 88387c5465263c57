/*
 * Creates the shared IGLinkNaverId on first request, always as the Android implementation, and
 * caches it.
 */
using AOT;
using UnityEngine;

public class GLinkNaverId {
	static IGLinkNaverId glinkNaverId = null;

	public static IGLinkNaverId sharedInstance() {
		if(glinkNaverId == null) {
			glinkNaverId = new GLinkNaverIdAndroid();
		}
		return glinkNaverId;
	}

}
