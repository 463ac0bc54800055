/*
 * Button targets for the help panel: one starts the demo video through DemoVideoHandler, and the
 * other two open web pages in the system browser.
 */
using UnityEngine;
using UnityEngine.UI;

public class HelpPanelHandler : MonoBehaviour 
{
	#region Inspector Hookups
	[SerializeField] private DemoVideoHandler demoVideoHandler;

	public void PlayDemoVideo()
	{
		demoVideoHandler.LoadDemoVideo();
	}
	public void SendFeedback()
	{
		Application.OpenURL("https://www.vendor.example/#contact");
	}
	public void DirectToWebsite()
	{
		Application.OpenURL("https://www.vendor.example/videohop.html");
	}
	#endregion Inspector Hookups
}
