// Stand-in for the studio's analytics of the ask-for-rate dialog: each call is tracked through the plugin bridge.
public static class CommonAnalytics
{
	public static void ShowAsk4RateHome() { PluginScript.Instance.track("Ask4Rate/Show/Home"); }

	public static void ShowAsk4RateIngame() { PluginScript.Instance.track("Ask4Rate/Show/Ingame"); }

	public static void Ask4RateYes() { PluginScript.Instance.track("Ask4Rate/Yes"); }

	public static void Ask4RateNo() { PluginScript.Instance.track("Ask4Rate/No"); }

	public static void Ask4RateClose() { PluginScript.Instance.track("Ask4Rate/Close"); }
}
