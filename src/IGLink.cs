/// <summary>
/// The Naver community widget (cafe): starting it, its home screen and what it may capture.
/// </summary>
public interface IGLink
{
	void setShowWidgetWhenUnloadSDK(bool _isShow);
	void setUseWidgetVideoRecord(bool _isUse);
	void setUseWidgetScreenShot(bool _isUse);
	void startWidget();
	void executeHome();
}
