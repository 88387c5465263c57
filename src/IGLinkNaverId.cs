using System;

/// <summary>
/// Naver ID sign-in.
/// </summary>
public interface IGLinkNaverId
{
	void init(String clientId, String clientSecret);
	void login();
	void logout();
	bool isLogin();
	void getProfile();
}
