using System;

/// <summary>
/// Naver statistics: new users and payments.
/// </summary>
public interface IGLinkStatistics
{
	void sendNewUser(String gameUserId, String market);
	void sendPayUser(String gameUserId, double pay, String productCode, String currency, String market);
}
