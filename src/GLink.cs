/*
 * Creates the shared IGLink on first request, always as the Android implementation, and returns
 * that cached instance.
 */
using AOT;
using UnityEngine;

public class GLink {
	static IGLink glink = null;
	
	public static IGLink sharedInstance() {
		if(glink == null) {
            glink = new GLinkAndroid();
		}
		return glink;
	}

}
