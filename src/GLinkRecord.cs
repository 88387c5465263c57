/*
 * Creates the shared IGLinkRecord on first request, always as the Android implementation, and
 * caches it.
 */
using AOT;
using UnityEngine;

public class GLinkRecord {
	static IGLinkRecord glinkRecord = null;

	public static IGLinkRecord sharedInstance() {
		if(glinkRecord == null) {
			glinkRecord = new GLinkRecordAndroid();
		}
		return glinkRecord;
	}

}
